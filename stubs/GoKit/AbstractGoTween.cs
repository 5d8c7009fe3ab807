// Stand-in for the GoKit tween library: what single tweens and chains share (play, complete, destroy, callbacks).
using System;

public abstract class AbstractGoTween
{
	/// <summary>
	/// When set, Go drops the tween once it has completed.
	/// </summary>
	public bool autoRemoveOnComplete = true;

	internal Action<AbstractGoTween> m_OnComplete;
	internal bool m_IsPlaying;
	internal bool m_IsComplete;
	internal bool m_IsDestroyed;

	public void play()
	{
		if (!m_IsDestroyed && !m_IsComplete)
		{
			m_IsPlaying = true;
		}
	}

	/// <summary>
	/// Jumps to the end values at once and runs the completion callback.
	/// </summary>
	public void complete()
	{
		if (m_IsDestroyed || m_IsComplete)
		{
			return;
		}
		finishNow();
		markComplete();
	}

	/// <summary>
	/// Stops the tween where it is and removes it from Go; no callback runs.
	/// </summary>
	public void destroy()
	{
		m_IsDestroyed = true;
		m_IsPlaying = false;
		Go.removeTween(this);
	}

	internal void markComplete()
	{
		m_IsPlaying = false;
		m_IsComplete = true;
		if (autoRemoveOnComplete)
		{
			Go.removeTween(this);
		}
		if (m_OnComplete != null)
		{
			m_OnComplete(this);
		}
	}

	/// <summary>
	/// Advances by dt seconds; true once the end is reached (the caller then completes it).
	/// </summary>
	internal abstract bool advance(float dt);

	internal abstract void finishNow();

	/// <summary>
	/// False when the tweened object has been destroyed.
	/// </summary>
	internal abstract bool targetAlive();
}
