// Stand-in for the NGUI plug-in: UITweener, the base of the Tween* components. While enabled it moves
// its factor from 0 to 1 over `duration` (after `delay`), eased by `method`, repeated by `style`; a
// Once tween that ends disables itself and sends `callWhenFinished` to `eventReceiver` (its own object
// when unset).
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
		Loop,
		PingPong,
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	bool mStarted = false;
	float mStartTime = 0f;
	float mDuration = 0f;
	float mAmountPerDelta = 1000f;
	float mFactor = 0f;

	/// <summary>Factor change per second; its sign is the play direction.</summary>
	float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				float amount = duration > 0f ? 1f / duration : 1000f;
				mAmountPerDelta = mAmountPerDelta < 0f ? -amount : amount;
			}
			return mAmountPerDelta;
		}
	}

	protected virtual void Update()
	{
		float delta = ignoreTimeScale ? NGUITools.realDeltaTime : Time.deltaTime;
		float time = now;
		MarkStart();
		if (time < mStartTime) return;

		// Only the part of this frame that lies after the start counts.
		float step = Math.Min(delta, time - mStartTime);
		float speed = amountPerDelta;
		if (duration <= 0f) mFactor = speed > 0f ? 1f : 0f;
		else mFactor += speed * step;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= (float)Math.Floor(mFactor);
			else if (mFactor < 0f) mFactor -= (float)Math.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - (float)Math.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= (float)Math.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}

		bool ended = style == Style.Once && ((speed > 0f && mFactor >= 1f) || (speed < 0f && mFactor <= 0f));
		if (ended)
		{
			mFactor = speed > 0f ? 1f : 0f;
			Sample(mFactor, true);
			enabled = false;
			if (!string.IsNullOrEmpty(callWhenFinished))
			{
				GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
				receiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	float now { get { return ignoreTimeScale ? Time.realtimeSinceStartup : Time.time; } }

	/// <summary>The delay counts from the moment the tween is enabled or played.</summary>
	void MarkStart()
	{
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = now + delay;
		}
	}

	protected virtual void OnEnable()
	{
		MarkStart();
	}

	protected virtual void OnDisable()
	{
		mStarted = false;
	}

	/// <summary>Applies the eased value of the factor; 0 gives `from` and 1 gives `to` exactly.</summary>
	void Sample(float factor, bool isFinished)
	{
		float val;
		if (factor <= 0f)
		{
			val = 0f;
		}
		else if (factor >= 1f)
		{
			val = 1f;
		}
		else
		{
			val = factor;
			if (method == Method.EaseOut)
			{
				val = (float)Math.Sin(val * Math.PI * 0.5);
			}
			else if (method == Method.EaseInOut)
			{
				const double pi2 = Math.PI * 2.0;
				val = (float)(val - Math.Sin(val * pi2) / pi2);
			}
			val = Mathf.Clamp01(val);
		}
		OnUpdate(val, isFinished);
	}

	/// <summary>Sets the tweened value: `from` blended with `to` by the eased factor.</summary>
	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>Plays forward (factor toward 1) or in reverse (toward 0) from where the factor is.</summary>
	public void Play(bool forward = true)
	{
		float amount = Math.Abs(amountPerDelta);
		mAmountPerDelta = forward ? amount : -amount;
		enabled = true;
		MarkStart();
		Sample(mFactor, false);
	}

	/// <summary>Plays in the other direction.</summary>
	public void Toggle()
	{
		Play(amountPerDelta < 0f);
	}

	/// <summary>Back to the start of the current direction (and its delay), showing that value.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}
}
