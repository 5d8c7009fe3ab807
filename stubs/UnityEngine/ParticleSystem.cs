// Stand-in for the Unity engine: ParticleSystem and its ParticleSystemRenderer (added with it, as in
// the engine). It draws nothing; it keeps its settings and a play/stop clock so isPlaying and IsAlive
// follow duration, looping and particle lifetime.
namespace UnityEngine
{
	public class ParticleSystemRenderer : Renderer
	{
	}

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Component
	{
		private float m_Duration = 5f;
		private bool m_Loop = true;
		private bool m_PlayOnAwake = true;
		private bool m_EnableEmission = true;
		private float m_StartLifetime = 5f;

		// -1: never started yet (a play-on-awake system starts on first use).
		private float m_PlayStartTime = -1f;
		private float m_StopTime = -1f;
		private bool m_Paused;
		private bool m_Stopped;
		public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }

		private void StartIfOnAwake()
		{
			if (m_PlayStartTime < 0f && !m_Stopped && m_PlayOnAwake)
			{
				m_PlayStartTime = Time.time;
			}
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			if (m_Paused && m_PlayStartTime >= 0f && !m_Stopped)
			{
				m_Paused = false;
			}
			else
			{
				m_PlayStartTime = Time.time;
				m_Stopped = false;
				m_Paused = false;
				m_StopTime = -1f;
			}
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
			StartIfOnAwake();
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
			bool alive = IsAliveSelf();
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

		private bool IsAliveSelf()
		{
			StartIfOnAwake();
			if (m_PlayStartTime < 0f)
			{
				return false;
			}
			if (m_Paused)
			{
				return true;
			}
			if (m_Stopped)
			{
				return m_StopTime >= 0f && Time.time - m_StopTime < m_StartLifetime;
			}
			return m_Loop || Time.time - m_PlayStartTime < m_Duration + m_StartLifetime;
		}

		private ParticleSystem[] Children()
		{
			ParticleSystem[] all = gameObject.GetComponentsInChildren<ParticleSystem>();
			return System.Array.FindAll(all, p => p != this);
		}
	}
}
