// Stand-in for the Unity engine: AudioClip and AudioSource. A source holds its clip, volume and loop
// setting and plays nothing.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip()
		{
		}

		/// <summary>A named clip; nothing is played here, so its length is not kept.</summary>
		public AudioClip(string name, float length)
		{
			this.name = name;
		}
	}

	public class AudioSource : Behaviour
	{
		private AudioClip m_Clip;
		private float m_Volume = 1f;
		private bool m_Loop;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }

		public void Play()
		{
		}

		public void Stop()
		{
		}

		public void Pause()
		{
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
		}
	}
}
