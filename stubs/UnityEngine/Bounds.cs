// Stand-in for the Unity engine: Bounds, an axis-aligned box given by centre and extents.
namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		/// <summary>
		/// These are read-only in this stub, while Unity lets center, size, extents, min and max be
		/// set.
		/// </summary>
		public Vector3 center { get { return m_Center; } }
		internal Vector3 extents { get { return m_Extents; } }
		public Vector3 size { get { return m_Extents * 2f; } }
		public Vector3 min { get { return m_Center - m_Extents; } }
		public Vector3 max { get { return m_Center + m_Extents; } }

		internal void SetMinMax(Vector3 min, Vector3 max)
		{
			m_Extents = (max - min) * 0.5f;
			m_Center = min + m_Extents;
		}

		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		internal void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }

		internal void Expand(float amount) { m_Extents += new Vector3(amount, amount, amount) * 0.5f; }
	}
}
