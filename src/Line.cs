using UnityEngine;

/// <summary>
/// A straight segment from origin to destination, used for path steps and edge tests.
/// </summary>
public class Line {
	public Vector3 origin;
	public Vector3 destination;

	public Line(Vector3 origin, Vector3 destination) {
		this.origin = origin;
		this.destination = destination;
	}

	public float length {
		get {
			return Vector3.Distance(origin, destination);
		}
	}

	/// <summary>
	/// The point of the segment nearest to point; t receives its fraction from origin (0) to
	/// destination (1). A straight line is solved exactly, so iterations is not needed.
	/// </summary>
	public Vector3 ClosestPointOnCurve(Vector3 point, int iterations, out float t) {
		Vector3 d = destination - origin;
		float lengthSqr = d.sqrMagnitude;
		t = lengthSqr == 0 ? 0 : Mathf.Clamp01(Vector3.Dot(point - origin, d) / lengthSqr);
		return origin + d * t;
	}
}
