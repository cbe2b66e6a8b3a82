using UnityEngine;

public class Face {
	private Vector3 a;
	private Vector3 b;
	private Vector3 dir;
	public Vector3 normal;
	public Face(Vector3 ptA, Vector3 ptB) {
		a = ptA;
		b = ptB;
		dir = (ptB - ptA).normalized;
		// The normal lies flat and points to the left of a→b; with the winding Obstacle uses,
		// that is outward.
		normal = Vector3.Cross(dir, Vector3.up).normalized;
	}
	/// <summary>
	/// Detour points sit dist beyond each end along the edge, on the far side of each corner.
	/// </summary>
	public void GetWaypoints(out Vector3 waypointA, out Vector3 waypointB, float dist) {
		waypointB = b + dir * dist;
		waypointA = a - dir * dist;
	}
}
