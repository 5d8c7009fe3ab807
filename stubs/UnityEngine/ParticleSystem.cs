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
		private float m_EmissionRate = 10f;
		private float m_StartLifetime = 5f;
		private float m_StartSpeed = 5f;
		private float m_StartSize = 1f;
		private Color m_StartColor = Color.white;
		private float m_PlaybackSpeed = 1f;

		// -1: never started yet (a play-on-awake system starts on first use).
		private float m_PlayStartTime = -1f;
		private float m_StopTime = -1f;
		private bool m_Paused;
		private bool m_Stopped;

		public float duration { get { return m_Duration; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }
		public float emissionRate { get { return m_EmissionRate; } set { m_EmissionRate = value; } }
		public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
		public float startSpeed { get { return m_StartSpeed; } set { m_StartSpeed = value; } }
		public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
		public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
		public float playbackSpeed { get { return m_PlaybackSpeed; } set { m_PlaybackSpeed = value; } }

		private void StartIfOnAwake()
		{
			if (m_PlayStartTime < 0f && !m_Stopped && m_PlayOnAwake)
			{
				m_PlayStartTime = Time.time;
			}
		}

		// Emitting: started, not stopped, not paused, and still within its duration (or looping).
		public bool isPlaying
		{
			get
			{
				StartIfOnAwake();
				if (m_PlayStartTime < 0f || m_Stopped || m_Paused)
				{
					return false;
				}
				return m_Loop || Time.time - m_PlayStartTime < m_Duration;
			}
		}

		public bool isStopped { get { return !IsAlive(false); } }
		public bool isPaused { get { return m_Paused; } }

		public float time
		{
			get
			{
				StartIfOnAwake();
				if (m_PlayStartTime < 0f) return 0f;
				float t = Time.time - m_PlayStartTime;
				return m_Loop && m_Duration > 0f ? t % m_Duration : Mathf.Min(t, m_Duration);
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

		public void Pause()
		{
			Pause(true);
		}

		public void Pause(bool withChildren)
		{
			m_Paused = true;
			if (withChildren)
			{
				foreach (ParticleSystem child in Children())
				{
					child.Pause(false);
				}
			}
		}

		public void Clear()
		{
			Clear(true);
		}

		public void Clear(bool withChildren)
		{
			if (m_Stopped)
			{
				m_StopTime = -1f;
			}
			if (withChildren)
			{
				foreach (ParticleSystem child in Children())
				{
					child.Clear(false);
				}
			}
		}

		public bool IsAlive()
		{
			return IsAlive(true);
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
