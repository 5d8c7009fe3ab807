/*
 * Eases this object's x and y toward the target each frame with SmoothDamp, keeping its own z.
 */
using UnityEngine;

public class SmoothFollow2D : MonoBehaviour
{
	public Transform target;
	
	public float smoothTime = 0.3f;
	
	private Transform thisTransform;
	
	/// <summary>
	/// Carries SmoothDamp's per-axis speed between frames and must persist for the easing to stay
	/// continuous.
	/// </summary>
	private Vector2 velocity;
	
	private Vector3 m_RootPosition;
	
	void Start()
	{
		this.thisTransform = base.transform;
	}
	
	void Update()
	{
		this.thisTransform.position = new Vector3(Mathf.SmoothDamp(this.thisTransform.position.x, this.target.position.x, ref this.velocity.x, this.smoothTime), Mathf.SmoothDamp(this.thisTransform.position.y, this.target.position.y, ref this.velocity.y, this.smoothTime), this.thisTransform.position.z);
	}
	
	void GetRootPosition()
	{
		this.m_RootPosition = this.target.position;
	}
}
