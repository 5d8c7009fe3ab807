// Stand-in for the NGUI plug-in: UITweener, the base of the Tween* components. While enabled it moves
// its progress from `from` (0) to `to` (1), or back, over `duration` seconds of real time after
// `delay`, eased by `method`; PingPong turns round at each end. A Once tween that reaches its end
// disables itself and sends `callWhenFinished` to `eventReceiver` (its own object when unset).
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseOut,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		PingPong,
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mProgress = 0f;
	bool mForward = true;
	// Real time at which the tween starts moving; NaN until it is enabled or played.
	float mMovesFrom = float.NaN;

	void OnEnable()
	{
		StartClock();
	}

	void OnDisable()
	{
		mMovesFrom = float.NaN;
	}

	/// <summary>The delay counts from the moment the tween is enabled or played.</summary>
	void StartClock()
	{
		if (float.IsNaN(mMovesFrom))
		{
			mMovesFrom = Time.realtimeSinceStartup + delay;
		}
	}

	void Update()
	{
		StartClock();
		float now = Time.realtimeSinceStartup;
		if (now < mMovesFrom) return;

		// Only the part of this frame after the delay counts.
		float seconds = Math.Min(NGUITools.realDeltaTime, now - mMovesFrom);
		float change = duration > 0f ? seconds / duration : 1f;
		mProgress += mForward ? change : -change;

		if (style == Style.PingPong)
		{
			while (mProgress > 1f || mProgress < 0f)
			{
				mProgress = mProgress > 1f ? 2f - mProgress : -mProgress;
				mForward = !mForward;
			}
			Show();
			return;
		}
		if (mForward ? mProgress < 1f : mProgress > 0f)
		{
			Show();
			return;
		}
		mProgress = mForward ? 1f : 0f;
		Show();
		enabled = false;
		if (!string.IsNullOrEmpty(callWhenFinished))
		{
			GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
			receiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>Shows the eased progress; 0 gives `from` and 1 gives `to` exactly.</summary>
	void Show()
	{
		float p = Mathf.Clamp01(mProgress);
		if (p > 0f && p < 1f)
		{
			if (method == Method.EaseOut)
			{
				p = (float)Math.Sin(p * Math.PI * 0.5);
			}
			else if (method == Method.EaseInOut)
			{
				p = (float)(1.0 - Math.Cos(p * Math.PI)) * 0.5f;
			}
		}
		OnUpdate(p);
	}

	/// <summary>Sets the tweened value: `from` blended with `to` by the eased progress.</summary>
	protected abstract void OnUpdate(float factor);

	/// <summary>Plays forward (toward `to`) or in reverse (toward `from`) from where the tween is.</summary>
	public void Play(bool forward = true)
	{
		mForward = forward;
		enabled = true;
		StartClock();
		Show();
	}

	/// <summary>Back to the start of the current direction (and its delay), showing that value.</summary>
	public void ResetToBeginning()
	{
		mMovesFrom = float.NaN;
		mProgress = mForward ? 0f : 1f;
		Show();
	}
}
