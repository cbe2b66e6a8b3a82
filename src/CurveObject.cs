using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A smooth curve through a row of points, for cameras to travel along. The points are the
/// positions of this object's children in order. The curve passes through every point
/// (Catmull-Rom), running from the first at time 0 to the last at time 1.
/// </summary>
public class CurveObject : MonoBehaviour {

	/// <summary>
	/// The curve through the children's positions, built anew on each call so moved points are
	/// followed.
	/// </summary>
	public Curve curve {
		get {
			List<Vector3> world = new List<Vector3>();
			foreach (Transform child in transform) {
				world.Add(child.position);
			}
			if (world.Count == 0) {
				world.Add(transform.position);
			}
			return new Curve(world.ToArray());
		}
	}

	public class Curve {
		private Vector3[] p;

		public Curve(Vector3[] points) {
			p = points;
		}

		/// <summary>
		/// Finds the segment for time t (0 to 1) and the time within it.
		/// </summary>
		private int Segment(float t, out float local) {
			int segments = p.Length - 1;
			float u = Mathf.Clamp01(t) * segments;
			int i = Mathf.Min((int)u, segments - 1);
			local = u - i;
			return i;
		}

		// The ends are repeated so the curve starts and ends on the first and last points.
		private Vector3 P(int i) {
			return p[Mathf.Clamp(i, 0, p.Length - 1)];
		}

		public Vector3 Evaluate(float t) {
			if (p.Length == 1) {
				return p[0];
			}
			float l;
			int i = Segment(t, out l);
			Vector3 p0 = P(i - 1), p1 = P(i), p2 = P(i + 1), p3 = P(i + 2);
			return 0.5f * (2f * p1
				+ (p2 - p0) * l
				+ (2f * p0 - 5f * p1 + 4f * p2 - p3) * (l * l)
				+ (3f * p1 - p0 - 3f * p2 + p3) * (l * l * l));
		}

		/// <summary>
		/// The rate of change of Evaluate with time, pointing along the curve.
		/// </summary>
		public Vector3 Derivative(float t) {
			if (p.Length == 1) {
				return Vector3.zero;
			}
			float l;
			int i = Segment(t, out l);
			Vector3 p0 = P(i - 1), p1 = P(i), p2 = P(i + 1), p3 = P(i + 2);
			Vector3 perSegment = 0.5f * ((p2 - p0)
				+ (2f * p0 - 5f * p1 + 4f * p2 - p3) * (2f * l)
				+ (3f * p1 - p0 - 3f * p2 + p3) * (3f * l * l));
			return perSegment * (p.Length - 1);
		}

		/// <summary>
		/// Turns a fraction of the curve's length (0 to 1) into the time at which Evaluate reaches
		/// it, measuring the length over the given number of straight pieces. Moving the fraction
		/// evenly then moves along the curve at an even speed.
		/// </summary>
		public float Reparameterize(float s, int samples) {
			s = Mathf.Clamp01(s);
			if (p.Length < 2 || samples < 1) {
				return s;
			}
			float[] lengths = new float[samples + 1];
			Vector3 last = Evaluate(0f);
			for (int k = 1; k <= samples; k++) {
				Vector3 next = Evaluate((float)k / samples);
				lengths[k] = lengths[k - 1] + (next - last).magnitude;
				last = next;
			}
			float total = lengths[samples];
			if (total <= 0f) {
				return s;
			}
			float target = s * total;
			for (int k = 1; k <= samples; k++) {
				if (lengths[k] >= target) {
					float piece = lengths[k] - lengths[k - 1];
					float within = piece > 0f ? (target - lengths[k - 1]) / piece : 0f;
					return (k - 1 + within) / samples;
				}
			}
			return 1f;
		}
	}
}
