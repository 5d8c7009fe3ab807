// Stand-in for the Unity engine: Ray and RaycastHit, plain values with Unity's names.
using System;

namespace UnityEngine
{
	public struct Ray
	{
		private Vector3 m_Origin;
		private Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
	}

	// The result of a ray cast; on a miss every member stays empty (collider null).
	public struct RaycastHit
	{
		private Collider m_Collider;
		private float m_Distance;

		internal RaycastHit(Collider collider, float distance)
		{
			m_Collider = collider;
			m_Distance = distance;
		}

		public Collider collider { get { return m_Collider; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
	}
}
