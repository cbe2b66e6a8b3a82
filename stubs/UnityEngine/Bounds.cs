// Stand-in for the Unity engine: Bounds, an axis-aligned box given by centre and extents.
using System;

namespace UnityEngine
{
	public struct Bounds : IEquatable<Bounds>
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
		public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
		public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			m_Extents = (max - min) * 0.5f;
			m_Center = min + m_Extents;
		}

		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }

		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.min);
			Encapsulate(bounds.max);
		}

		public void Expand(float amount) { m_Extents += new Vector3(amount, amount, amount) * 0.5f; }
		public void Expand(Vector3 amount) { m_Extents += amount * 0.5f; }

		public bool Intersects(Bounds other)
		{
			Vector3 a0 = min, a1 = max, b0 = other.min, b1 = other.max;
			return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
		}

		public Vector3 ClosestPoint(Vector3 point)
		{
			return Vector3.Min(Vector3.Max(point, min), max);
		}

		public float SqrDistance(Vector3 point) { return (ClosestPoint(point) - point).sqrMagnitude; }

		public bool IntersectRay(Ray ray)
		{
			float distance;
			return IntersectRay(ray, out distance);
		}

		/// Slab test; distance is where the ray enters the box (0 when it starts inside).
		public bool IntersectRay(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tNear) tNear = t1;
				if (t2 < tFar) tFar = t2;
				if (tNear > tFar || tFar < 0f) return false;
			}
			distance = Math.Max(tNear, 0f);
			return true;
		}

		public static bool operator ==(Bounds a, Bounds b) { return a.center == b.center && a.extents == b.extents; }
		public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }

		public bool Equals(Bounds other) { return m_Center.Equals(other.m_Center) && m_Extents.Equals(other.m_Extents); }
		public override bool Equals(object other) { return other is Bounds b && Equals(b); }
		public override int GetHashCode() { return m_Center.GetHashCode() ^ (m_Extents.GetHashCode() << 2); }

		public override string ToString() { return "Center: " + m_Center + ", Extents: " + m_Extents; }
	}
}
