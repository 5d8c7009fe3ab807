// Stand-in for the GoKit tween library: keeps the running tweens and advances them each frame through GoKitRunner.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
	private static readonly List<AbstractGoTween> s_Tweens = new List<AbstractGoTween>();
	private static GoKitRunner s_Runner;

	/// <summary>
	/// Creates a tween and starts it at once.
	/// </summary>
	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	/// <summary>
	/// Hands a tween to Go and starts it.
	/// </summary>
	public static void addTween(AbstractGoTween tween)
	{
		register(tween);
		tween.play();
	}

	internal static void register(AbstractGoTween tween)
	{
		ensureRunner();
		if (!s_Tweens.Contains(tween))
		{
			s_Tweens.Add(tween);
		}
	}

	internal static void removeTween(AbstractGoTween tween)
	{
		s_Tweens.Remove(tween);
	}

	/// <summary>
	/// Advances every playing tween by dt seconds and completes those that reach their end.
	/// </summary>
	internal static void update(float dt)
	{
		foreach (AbstractGoTween tween in s_Tweens.ToArray())
		{
			if (!s_Tweens.Contains(tween) || !tween.m_IsPlaying)
			{
				continue;
			}
			if (!tween.targetAlive())
			{
				s_Tweens.Remove(tween);
				continue;
			}
			try
			{
				if (tween.advance(dt))
				{
					tween.markComplete();
				}
			}
			catch (Exception e)
			{
				Debug.LogError("GoKit tween failed: " + e);
				s_Tweens.Remove(tween);
			}
		}
	}

	private static void ensureRunner()
	{
		if (s_Runner != null)
		{
			return;
		}
		if (!ReferenceEquals(s_Runner, null))
		{
			// The runner was destroyed (engine reset): the old tweens went with it.
			s_Tweens.Clear();
		}
		GameObject go = new GameObject("GoKitRunner");
		UnityEngine.Object.DontDestroyOnLoad(go);
		s_Runner = go.AddComponent<GoKitRunner>();
	}
}

/// <summary>
/// Hidden driver: advances all GoKit tweens with the engine's frame time.
/// </summary>
public class GoKitRunner : MonoBehaviour
{
	void Update()
	{
		Go.update(Time.deltaTime);
	}
}
