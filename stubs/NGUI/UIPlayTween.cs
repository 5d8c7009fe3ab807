// Stand-in for the NGUI plug-in: UIPlayTween, plays the tweens on a target object (its own when unset).
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;

	/// <summary>Plays every tween of the target forward or in reverse; an inactive target plays nothing.</summary>
	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (!go.activeInHierarchy) return;
		foreach (UITweener tw in go.GetComponents<UITweener>())
		{
			tw.Play(forward);
		}
	}
}
