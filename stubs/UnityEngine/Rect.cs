// Stand-in for the Unity engine: Rect, a 2D rectangle (GUI rects have y growing downwards).
using System.Globalization;

namespace UnityEngine
{
	public struct Rect
	{
		float m_XMin, m_YMin, m_Width, m_Height;

		public Rect(float x, float y, float width, float height)
		{
			m_XMin = x; m_YMin = y; m_Width = width; m_Height = height;
		}

		public Rect(Rect source) : this(source.x, source.y, source.width, source.height) { }

		internal static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax)
		{
			return new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
		}

		public float x { get { return m_XMin; } set { m_XMin = value; } }
		public float y { get { return m_YMin; } set { m_YMin = value; } }
		public float width { get { return m_Width; } set { m_Width = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }

		/// <summary>
		/// Read-only in this stub; Unity lets xMin, yMin, xMax and yMax be set, keeping the
		/// opposite edge fixed.
		/// </summary>
		internal float xMin { get { return m_XMin; } }
		internal float yMin { get { return m_YMin; } }
		internal float xMax { get { return m_XMin + m_Width; } }
		internal float yMax { get { return m_YMin + m_Height; } }

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}
}
