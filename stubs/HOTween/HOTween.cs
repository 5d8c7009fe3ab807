// Stand-in for the HOTween tween library: starts tweens and advances them each frame through HOTweenRunner.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public class HOTween
	{
		private static readonly List<Tweener> s_Tweens = new List<Tweener>();
		private static HOTweenRunner s_Runner;

		/// <summary>
		/// Tweens the named members of target to the end values over duration seconds; a duration of 0 sets them at once.
		/// </summary>
		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener tweener = new Tweener(target, duration, parms);
			if (duration <= 0.0f)
			{
				tweener.Advance(0.0f);
				return tweener;
			}
			EnsureRunner();
			s_Tweens.Add(tweener);
			return tweener;
		}

		internal static void Update(float dt)
		{
			foreach (Tweener tweener in s_Tweens.ToArray())
			{
				if (!tweener.TargetAlive)
				{
					s_Tweens.Remove(tweener);
					continue;
				}
				try
				{
					if (tweener.Advance(dt))
					{
						s_Tweens.Remove(tweener);
					}
				}
				catch (Exception e)
				{
					Debug.LogError("HOTween tween failed: " + e);
					s_Tweens.Remove(tweener);
				}
			}
		}

		private static void EnsureRunner()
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
			GameObject go = new GameObject("HOTweenRunner");
			UnityEngine.Object.DontDestroyOnLoad(go);
			s_Runner = go.AddComponent<HOTweenRunner>();
		}
	}

	/// <summary>
	/// Hidden driver: advances all HOTween tweens with the engine's frame time.
	/// </summary>
	public class HOTweenRunner : MonoBehaviour
	{
		void Update()
		{
			HOTween.Update(Time.deltaTime);
		}
	}
}
