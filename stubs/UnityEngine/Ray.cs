// Stand-in for the Unity engine: Ray, an origin and a unit direction.
namespace UnityEngine
{
	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		internal Vector3 origin { get { return m_Origin; } }
		internal Vector3 direction { get { return m_Direction; } }
	}
}
