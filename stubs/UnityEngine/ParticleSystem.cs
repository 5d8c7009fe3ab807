// Stand-in for the Unity engine: ParticleSystem and its ParticleSystemRenderer (added with it, as in
// the engine). It draws nothing. A system plays from the start (play on awake, looping); once stopped,
// its last particles live on for their lifetime, so IsAlive turns false that long after Stop.
namespace UnityEngine
{
	public class ParticleSystemRenderer : Renderer
	{
	}

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Component
	{
		private const float ParticleLifetime = 5f;

		private bool m_EnableEmission = true;
		private bool m_Stopped;
		private float m_StopTime;

		public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			m_Stopped = false;
			if (withChildren)
			{
				foreach (ParticleSystem child in Children())
				{
					child.Play(false);
				}
			}
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			if (!m_Stopped)
			{
				m_Stopped = true;
				m_StopTime = Time.time;
			}
			if (withChildren)
			{
				foreach (ParticleSystem child in Children())
				{
					child.Stop(false);
				}
			}
		}

		// Alive while emitting, or while the particles of the last emission still live.
		public bool IsAlive(bool withChildren)
		{
			bool alive = !m_Stopped || Time.time - m_StopTime < ParticleLifetime;
			if (!alive && withChildren)
			{
				foreach (ParticleSystem child in Children())
				{
					if (child.IsAlive(false))
					{
						return true;
					}
				}
			}
			return alive;
		}

		private ParticleSystem[] Children()
		{
			ParticleSystem[] all = gameObject.GetComponentsInChildren<ParticleSystem>();
			return System.Array.FindAll(all, p => p != this);
		}
	}
}
