/*
 * Base class for enemies. Start finds the tagged player, records the start time, passes the force
 * feedback to an assigned head trigger, and places a decision point to the left. Subclasses
 * override Movement, Attack, Evade, Feedback and DestroyEnemy. The base versions only log or do
 * nothing, except DestroyEnemy, which spawns the explosion and destroys the object.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {

	public  GameObject m_Explosion;
	protected GameObject m_Player;
	protected float m_fSavedTime;

	public float m_fSpeedImpactFactor;
	public float m_fForceFeedback;
	public float m_fLifeImpact;

	public EnemyHeadTrigger m_HeadTrigger;
	protected bool m_bEnemyDead;
	
	public AudioClip m_HitSound;
	protected Vector3 m_vDecisionPoint;
	public float m_fDecisionMakingDistance;
	
	public void Start()
	{
		m_Player = GameObject.FindWithTag("Player");
		m_fSavedTime = Time.time;
		if(m_HeadTrigger != null)
		{
			m_HeadTrigger = this.GetComponentInChildren<EnemyHeadTrigger>();
			m_HeadTrigger.m_fForceFeedBack = m_fForceFeedback;
		}
		
		// For example, a distance of 500 with the enemy at x = 1000 gives a decision point at x =
		// 500, with the same y and z.
		m_vDecisionPoint = transform.position + Vector3.left * m_fDecisionMakingDistance;
	}
	
	protected virtual void Movement()
	{
		Debug.Log("Movement Code is not there");
	}
	
	protected virtual void Attack()
	{
		Debug.Log("Attack rutine is not Implemented");
	}
	
	protected virtual void Evade()
	{
		Debug.Log("Evade rutine is not Implemented");
	}
	
	protected virtual void Feedback(GameObject collidedObject)
	{
	}
	
	protected virtual void DestroyEnemy()
	{
		// The explosion is left only when a prefab is set; the enemy is destroyed either way.
		if(m_Explosion != null)
		{
			GameObject go = Instantiate(m_Explosion, transform.position,transform.rotation) as GameObject;
			go.transform.parent = transform.parent;
		}
		Destroy(gameObject);
	}
	protected virtual void Animation(string name)
	{
		if(GetComponent<tk2dSpriteAnimator>() != null)
		{
			GetComponent<tk2dSpriteAnimator>().Play(name);
			GetComponent<tk2dSpriteAnimator>().AnimationCompleted = (arg1,arg2) => {};
		}
	}
}
