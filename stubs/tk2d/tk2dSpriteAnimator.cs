// Stand-in for the 2D Toolkit (tk2d) plug-in: plays the clips of its library at their fps on the sprite beside it.
using System;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library;
	public int DefaultClipId;
	public bool playAutomatically;

	/// <summary>
	/// Raised when a clip that does not loop reaches its end.
	/// </summary>
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	private tk2dSpriteAnimationClip m_CurrentClip;
	private float m_ClipTime;
	private int m_CurrentFrame = -1;
	private bool m_Playing;

	public tk2dBaseSprite Sprite
	{
		get { return GetComponent<tk2dBaseSprite>(); }
	}

	public int GetClipIdByName(string clipName)
	{
		return Library == null ? -1 : Library.GetClipIdByName(clipName);
	}

	/// <summary>
	/// Plays the default clip.
	/// </summary>
	public void Play()
	{
		tk2dSpriteAnimationClip clip = Library == null ? null : Library.GetClipById(DefaultClipId);
		if (clip == null)
		{
			Debug.LogWarning("tk2dSpriteAnimator on " + name + ": no default clip " + DefaultClipId);
			return;
		}
		Play(clip);
	}

	public void Play(string clipName)
	{
		tk2dSpriteAnimationClip clip = Library == null ? null : Library.GetClipByName(clipName);
		if (clip == null)
		{
			Debug.LogWarning("tk2dSpriteAnimator on " + name + ": unable to find clip named '" + clipName + "'");
			return;
		}
		Play(clip);
	}

	/// <summary>
	/// Starts the clip from its first frame; the clip already playing goes on undisturbed.
	/// </summary>
	public void Play(tk2dSpriteAnimationClip clip)
	{
		if (clip == null)
		{
			Debug.LogWarning("tk2dSpriteAnimator on " + name + ": no clip to play");
			return;
		}
		if (m_Playing && clip == m_CurrentClip)
		{
			return;
		}
		m_CurrentClip = clip;
		m_ClipTime = 0.0f;
		m_CurrentFrame = -1;
		m_Playing = true;
		ShowFrame(0);
	}

	public void Stop()
	{
		m_Playing = false;
	}

	void Start()
	{
		if (playAutomatically && !m_Playing)
		{
			Play();
		}
	}

	void Update()
	{
		if (!m_Playing || m_CurrentClip == null)
		{
			return;
		}

		int frameCount = Math.Max(1, m_CurrentClip.frames == null ? 0 : m_CurrentClip.frames.Length);
		m_ClipTime += Time.deltaTime * m_CurrentClip.fps;

		// Every wrap mode other than Loop plays once here, holding the last frame and raising
		// AnimationCompleted. The real tk2d animator treats its other modes, such as ping-pong or
		// looping a section, each in its own way.
		if (m_CurrentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
		{
			ShowFrame((int)m_ClipTime % frameCount);
			return;
		}

		if (m_ClipTime >= frameCount)
		{
			ShowFrame(frameCount - 1);
			m_Playing = false;
			tk2dSpriteAnimationClip finished = m_CurrentClip;
			if (AnimationCompleted != null)
			{
				AnimationCompleted(this, finished);
			}
			return;
		}
		ShowFrame((int)m_ClipTime);
	}

	private void ShowFrame(int frame)
	{
		if (frame == m_CurrentFrame)
		{
			return;
		}
		m_CurrentFrame = frame;
		if (m_CurrentClip.frames == null || frame < 0 || frame >= m_CurrentClip.frames.Length)
		{
			return;
		}
		tk2dSpriteAnimationFrame f = m_CurrentClip.frames[frame];
		tk2dBaseSprite sprite = Sprite;
		if (f == null || sprite == null)
		{
			return;
		}
		if (f.spriteCollection != null)
		{
			sprite.SetSprite(f.spriteCollection, f.spriteId);
		}
		else
		{
			sprite.spriteId = f.spriteId;
		}
	}
}
