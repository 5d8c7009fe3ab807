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
	}

	public class AudioSource : Behaviour
	{
		private AudioClip m_Clip;
		private float m_Volume = 1f;
		private bool m_Loop;
		private bool m_PlayOnAwake = true;
		private bool m_Playing;
		private float m_PlayStartTime;
		private float m_PausedAt = -1f;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }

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

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
		}
	}
}
