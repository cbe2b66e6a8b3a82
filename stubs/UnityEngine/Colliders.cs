// Stand-in for the Unity engine: Collider, BoxCollider, SphereCollider, CapsuleCollider and the
// shape geometry that the physics queries, triggers and CharacterController share.
// Shapes follow the transform: position, rotation and lossyScale. Boxes are ORIENTED boxes (they
// turn with the transform); spheres and capsules are exact. Collider.bounds is the world AABB.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool _enabled = true;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public bool isTrigger;

		/// <summary>World-space axis-aligned box around the collider.</summary>
		public Bounds bounds { get { return GetShape().Bounds(); } }

		/// <summary>The Rigidbody on this object or on the nearest parent that has one.</summary>
		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		/// <summary>The world shape; the bare base class is a point at the transform.</summary>
		internal virtual Shape GetShape()
		{
			return Shape.Capsule(transform.position, transform.position, 0f);
		}

		internal static float MaxAbs(float a, float b) { return Math.Max(Math.Abs(a), Math.Abs(b)); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Shape GetShape()
		{
			Transform t = transform;
			Vector3 s = t.lossyScale;
			Quaternion q = t.rotation;
			Vector3 half = Vector3.Scale(size, s) * 0.5f;
			half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
			return Shape.Box(t.position + q * Vector3.Scale(center, s), q, half);
		}
	}

	public class SphereCollider : Collider
	{
		private Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override Shape GetShape()
		{
			Transform t = transform;
			Vector3 s = t.lossyScale;
			Vector3 c = t.position + t.rotation * Vector3.Scale(center, s);
			return Shape.Capsule(c, c, radius * MaxAbs(MaxAbs(s.x, s.y), s.z));
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>The axis of the capsule: 0 = x, 1 = y, 2 = z (local).</summary>
		private int direction = 1;

		internal override Shape GetShape()
		{
			Transform t = transform;
			Vector3 s = t.lossyScale;
			Quaternion q = t.rotation;
			Vector3 c = t.position + q * Vector3.Scale(center, s);
			int d = Math.Max(0, Math.Min(2, direction));
			float r = radius * MaxAbs(s[(d + 1) % 3], s[(d + 2) % 3]);
			float half = Math.Max(height * Math.Abs(s[d]) * 0.5f - r, 0f);
			Vector3 axis = Vector3.zero;
			axis[d] = 1f;
			axis = q * axis;
			return Shape.Capsule(c - axis * half, c + axis * half, r);
		}
	}

	/// <summary>
	/// A world-space collision shape: an oriented box (center, rotation, half sizes) or a capsule
	/// (segment a-b swept by radius r; a sphere when a == b).
	/// </summary>
	internal struct Shape
	{
		public bool box;
		public Vector3 c, h;
		public Quaternion q;
		public Vector3 a, b;
		public float r;

		public static Shape Box(Vector3 center, Quaternion rot, Vector3 half)
		{
			return new Shape { box = true, c = center, q = rot, h = half };
		}

		public static Shape Capsule(Vector3 a, Vector3 b, float r)
		{
			return new Shape { box = false, a = a, b = b, r = r, c = (a + b) * 0.5f, q = Quaternion.identity };
		}

		public Bounds Bounds()
		{
			Bounds bb = new Bounds();
			if (box)
			{
				Vector3 x = q * new Vector3(h.x, 0f, 0f), y = q * new Vector3(0f, h.y, 0f), z = q * new Vector3(0f, 0f, h.z);
				Vector3 e = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x),
					Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
				bb.SetMinMax(c - e, c + e);
			}
			else
			{
				Vector3 e = new Vector3(r, r, r);
				bb.SetMinMax(Vector3.Min(a, b) - e, Vector3.Max(a, b) + e);
			}
			return bb;
		}

		/// <summary>Signed distance from p to the surface (negative inside); surf = nearest surface point, n = outward normal there.</summary>
		public float PointDistance(Vector3 p, out Vector3 surf, out Vector3 n)
		{
			if (!box)
			{
				Vector3 s = ClosestOnSegment(a, b, p);
				Vector3 d = p - s;
				float len = d.magnitude;
				n = len > 1e-6f ? d / len : Vector3.up;
				surf = s + n * r;
				return len - r;
			}
			Quaternion inv = Quaternion.Inverse(q);
			Vector3 l = inv * (p - c);
			Vector3 cl = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
			Vector3 off = l - cl;
			float dist = off.magnitude;
			if (dist > 1e-6f)
			{
				n = q * (off / dist);
				surf = c + q * cl;
				return dist;
			}
			// Inside: leave through the nearest face.
			int axis = 0;
			float best = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float depth = h[i] - Math.Abs(l[i]);
				if (depth < best) { best = depth; axis = i; }
			}
			Vector3 ln = Vector3.zero;
			ln[axis] = l[axis] >= 0f ? 1f : -1f;
			cl[axis] = ln[axis] * h[axis];
			n = q * ln;
			surf = c + q * cl;
			return -best;
		}

		/// <summary>
		/// Signed distance from the segment p0-p1 to the surface; onSeg is the segment point that is
		/// nearest (the one closest to p0 when several are), surf/n as in PointDistance.
		/// </summary>
		public float SegmentDistance(Vector3 p0, Vector3 p1, out Vector3 onSeg, out Vector3 surf, out Vector3 n)
		{
			if (!box)
			{
				Vector3 s1, s2;
				ClosestSegmentSegment(p0, p1, a, b, out s1, out s2);
				Vector3 d = s1 - s2;
				float len = d.magnitude;
				n = len > 1e-6f ? d / len : Vector3.up;
				onSeg = s1;
				surf = s2 + n * r;
				return len - r;
			}
			// The signed distance to a convex shape is convex along the segment: ternary search.
			float lo = 0f, hi = 1f;
			Vector3 dir = p1 - p0;
			for (int i = 0; i < 30 && dir.sqrMagnitude > 1e-12f; i++)
			{
				float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
				if (PointDistance(p0 + dir * m1, out surf, out n) <= PointDistance(p0 + dir * m2, out surf, out n)) hi = m2;
				else lo = m1;
			}
			onSeg = p0 + dir * ((lo + hi) * 0.5f);
			return PointDistance(onSeg, out surf, out n);
		}

		/// <summary>Entering hit of a ray (unit dir) within maxDist; a ray starting inside does not hit.</summary>
		public bool Raycast(Vector3 o, Vector3 d, float maxDist, out float t, out Vector3 n)
		{
			t = 0f;
			n = Vector3.zero;
			if (box)
			{
				Quaternion inv = Quaternion.Inverse(q);
				Vector3 lo = inv * (o - c), ld = inv * d;
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				int axis = -1;
				for (int i = 0; i < 3; i++)
				{
					if (Math.Abs(ld[i]) < 1e-9f)
					{
						if (Math.Abs(lo[i]) > h[i]) return false;
						continue;
					}
					float t1 = (-h[i] - lo[i]) / ld[i], t2 = (h[i] - lo[i]) / ld[i];
					if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
					if (t1 > tmin) { tmin = t1; axis = i; }
					if (t2 < tmax) tmax = t2;
					if (tmin > tmax) return false;
				}
				if (axis < 0 || tmin < 0f || tmin > maxDist) return false;
				Vector3 ln = Vector3.zero;
				ln[axis] = ld[axis] > 0f ? -1f : 1f;
				n = q * ln;
				t = tmin;
				return true;
			}
			// Capsule: a start inside is no hit; otherwise the first entry of the cylinder or an end sphere.
			if ((o - ClosestOnSegment(a, b, o)).sqrMagnitude <= r * r) return false;
			float best = float.PositiveInfinity;
			Vector3 ba = b - a, oa = o - a;
			float baba = Vector3.Dot(ba, ba);
			if (baba > 1e-12f)
			{
				float bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa), rdoa = Vector3.Dot(d, oa), oaoa = Vector3.Dot(oa, oa);
				float A = baba - bard * bard, B = baba * rdoa - baoa * bard, C = baba * oaoa - baoa * baoa - r * r * baba;
				float disc = B * B - A * C;
				if (A > 1e-9f && disc >= 0f)
				{
					float tc = (-B - (float)Math.Sqrt(disc)) / A;
					float y = baoa + tc * bard;
					if (tc >= 0f && y > 0f && y < baba) best = tc;
				}
			}
			best = Math.Min(best, RaySphere(o, d, a, r));
			best = Math.Min(best, RaySphere(o, d, b, r));
			if (best > maxDist || float.IsInfinity(best)) return false;
			t = best;
			Vector3 p = o + d * t;
			n = (p - ClosestOnSegment(a, b, p)).normalized;
			return true;
		}

		static float RaySphere(Vector3 o, Vector3 d, Vector3 center, float r)
		{
			Vector3 oc = o - center;
			float bq = Vector3.Dot(oc, d), cq = Vector3.Dot(oc, oc) - r * r;
			float disc = bq * bq - cq;
			if (disc < 0f) return float.PositiveInfinity;
			float t = -bq - (float)Math.Sqrt(disc);
			return t >= 0f ? t : float.PositiveInfinity;
		}

		/// <summary>True when the two shapes touch or overlap.</summary>
		public static bool Overlap(Shape A, Shape B)
		{
			Vector3 s, f, n;
			if (!A.box && !B.box) return B.SegmentDistance(A.a, A.b, out s, out f, out n) <= A.r;
			if (A.box && !B.box) return A.SegmentDistance(B.a, B.b, out s, out f, out n) <= B.r;
			if (!A.box && B.box) return B.SegmentDistance(A.a, A.b, out s, out f, out n) <= A.r;
			return BoxBox(A, B);
		}

		// Separating axis test of two oriented boxes.
		static bool BoxBox(Shape A, Shape B)
		{
			Vector3[] ax = { A.q * Vector3.right, A.q * Vector3.up, A.q * Vector3.forward };
			Vector3[] bx = { B.q * Vector3.right, B.q * Vector3.up, B.q * Vector3.forward };
			Vector3 T = B.c - A.c;
			for (int i = 0; i < 15; i++)
			{
				Vector3 L = i < 3 ? ax[i] : i < 6 ? bx[i - 3] : Vector3.Cross(ax[(i - 6) / 3], bx[(i - 6) % 3]);
				if (L.sqrMagnitude < 1e-10f) continue;
				float ra = 0f, rb = 0f;
				for (int k = 0; k < 3; k++)
				{
					ra += A.h[k] * Math.Abs(Vector3.Dot(ax[k], L));
					rb += B.h[k] * Math.Abs(Vector3.Dot(bx[k], L));
				}
				if (Math.Abs(Vector3.Dot(T, L)) > ra + rb) return false;
			}
			return true;
		}

		public static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float len2 = ab.sqrMagnitude;
			if (len2 < 1e-12f) return a;
			return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
		}

		// Closest points of segments p1-q1 and p2-q2; when parallel, the one nearest p1.
		public static void ClosestSegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
		{
			Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
			float s, t;
			const float eps = 1e-10f;
			if (a <= eps && e <= eps) { s = 0f; t = 0f; }
			else if (a <= eps) { s = 0f; t = Mathf.Clamp01(f / e); }
			else
			{
				float c = Vector3.Dot(d1, r);
				if (e <= eps) { t = 0f; s = Mathf.Clamp01(-c / a); }
				else
				{
					float bb = Vector3.Dot(d1, d2), denom = a * e - bb * bb;
					s = denom > eps * a * e ? Mathf.Clamp01((bb * f - c * e) / denom) : 0f;
					t = (bb * s + f) / e;
					if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
					else if (t > 1f) { t = 1f; s = Mathf.Clamp01((bb - c) / a); }
				}
			}
			c1 = p1 + d1 * s;
			c2 = p2 + d2 * t;
		}
	}
}
