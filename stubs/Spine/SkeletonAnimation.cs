// Stand-in for the Spine runtime's Unity component: holds the skeleton and the animation state (draws nothing).
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
	public Spine.Skeleton skeleton = new Spine.Skeleton();
	public Spine.AnimationState state = new Spine.AnimationState();
	public float timeScale = 1.0f;
}
