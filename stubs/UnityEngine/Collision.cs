// Stand-in for the Unity engine: Collision, what OnCollisionEnter/Exit receive about the other side.
namespace UnityEngine
{
	public class Collision
	{
		private Collider m_Collider;
		private Vector3 m_RelativeVelocity;

		internal Collision(Collider other, Vector3 relativeVelocity)
		{
			m_Collider = other;
			m_RelativeVelocity = relativeVelocity;
		}

		public Collider collider { get { return m_Collider; } }
		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
	}
}
