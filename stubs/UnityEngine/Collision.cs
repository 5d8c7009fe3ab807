// Stand-in for the Unity engine: Collision, what OnCollisionEnter/Exit receive about the other side.
namespace UnityEngine
{
	public class Collision
	{
		private Collider m_Collider;
		internal Collision(Collider other)
		{
			m_Collider = other;
		}

		public Collider collider { get { return m_Collider; } }
		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
	}
}
