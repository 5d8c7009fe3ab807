// Stand-in for the NGUI plug-in: UIPlayTween, plays the tweens on a target object (its own when unset).
using AnimationOrTween;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public Direction playDirection = Direction.Forward;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;

	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (!go.activeInHierarchy)
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
			go.SetActive(true);
		}
		int dir = (int)playDirection;
		if (!forward) dir = -dir;
		foreach (UITweener tw in go.GetComponents<UITweener>())
		{
			if (dir == 0) tw.Toggle();
			else tw.Play(dir > 0);
		}
	}
}
