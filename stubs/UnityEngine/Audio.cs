// Stand-in for the Unity engine: AudioClip and AudioSource. They hold their values and play nothing;
// a source counts as playing from Play until Stop/Pause or until a non-looping clip's length passes.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		private float m_Length;

		public AudioClip()
		{
		}

		public AudioClip(string name, float length)
		{
			this.name = name;
			m_Length = length;
		}

		public float length { get { return m_Length; } }
		public int frequency { get { return 44100; } }
		public int channels { get { return 2; } }
		public int samples { get { return (int)(m_Length * 44100f); } }
	}

	public class AudioSource : Behaviour
	{
		private AudioClip m_Clip;
		private float m_Volume = 1f;
		private float m_Pitch = 1f;
		private bool m_Loop;
		private bool m_Mute;
		private bool m_PlayOnAwake = true;
		private bool m_Playing;
		private float m_PlayStartTime;
		private float m_PausedAt = -1f;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

		public bool isPlaying
		{
			get
			{
				if (!m_Playing || m_PausedAt >= 0f || m_Clip == null)
				{
					return false;
				}
				return m_Loop || Time.time - m_PlayStartTime < m_Clip.length;
			}
		}

		public float time
		{
			get
			{
				if (!m_Playing || m_Clip == null) return 0f;
				float t = (m_PausedAt >= 0f ? m_PausedAt : Time.time) - m_PlayStartTime;
				if (m_Loop && m_Clip.length > 0f) t %= m_Clip.length;
				return Mathf.Min(t, m_Clip.length);
			}
		}

		// A source with playOnAwake starts its clip whenever it becomes enabled on an active object.
		private void OnEnable()
		{
			if (m_PlayOnAwake && m_Clip != null)
			{
				Play();
			}
		}

		public void Play()
		{
			if (m_Playing && m_PausedAt >= 0f)
			{
				m_PlayStartTime += Time.time - m_PausedAt;
			}
			else
			{
				m_PlayStartTime = Time.time;
			}
			m_PausedAt = -1f;
			m_Playing = true;
		}

		public void Play(ulong delay)
		{
			Play();
		}

		public void Stop()
		{
			m_Playing = false;
			m_PausedAt = -1f;
		}

		public void Pause()
		{
			if (m_Playing && m_PausedAt < 0f)
			{
				m_PausedAt = Time.time;
			}
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
		}
	}
}
