/*
 * Base class for obstacles. Start sets the force feedback from the game manager. Subclasses
 * override OnTriggerEnter, OnCollisionEnter, DestroyObstacle and FeedBack; the base versions only
 * log, except DestroyObstacle, which destroys the object.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour {
	
	public ObstacleType m_ObstacleType;
	public GameObject m_Explosion;
	public float m_fForceFeedback;
	public float m_fSpeedImpactFactor;
	public float m_fLifeImpact;
	
	// Use this for initialization
	void Start () {
		// Start runs after serialized fields load, so this replaces any Inspector value on every
		// obstacle.
		m_fForceFeedback = GameManager.Instance.m_fObstacleFeedBackForce;
		
		
	}
	
	void OnDestroy()
	{
		
	}
	
	/****Functions needed to be overRide*****/
	
	protected virtual void OnTriggerEnter(Collider incoming)
	{
		Debug.Log("Trigger behaviour for this GameObject is not Programmed :"+gameObject.name);
	}
	
	protected virtual void OnCollisionEnter(Collision incoming)
	{
		Debug.Log("Collision behaviour for this GameObject :"+gameObject.name);
	}
	
	protected virtual void DestroyObstacle()
	{
		Destroy(gameObject);
	}
	
	protected virtual void FeedBack(GameObject collidedObject)
	{
		Debug.Log("The FeedBack is not yet Programmed"+gameObject.name);
	}
	/***************************************/
	protected virtual void ObstacleAnimation()
	{
		
	}
	
	protected virtual void SFX(GameObject sfxGameObject)
	{
		
	}
	
	/// <summary>
	/// The argument is ignored, and both toggles do nothing when no collider is attached.
	/// </summary>
	private void DisableCollider(GameObject arg1)
	{
		if(collider != null)
		{
			collider.enabled = false;
		}
	}
	
	private void EnableCollider(GameObject arg1)
	{
		if(collider != null)
		{
			collider.enabled = true;
		}
	}
}
