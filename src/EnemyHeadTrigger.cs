/*
 * Trigger on an enemy's head. A player or ghost entering it gets ApplyJumperJump with
 * m_fForceFeedBack, and the parent enemy is sent DestroyEnemy.
 */
using UnityEngine;

public class EnemyHeadTrigger : MonoBehaviour {
	
	GameObject m_ParentGameObject;
	
	public float m_fForceFeedBack;
	
	// Use this for initialization
	void Start () {
		
		m_ParentGameObject = transform.parent.gameObject;
		// Whichever runs last, this Start or Enemy.Start, decides the force value.
		m_fForceFeedBack = GameManager.Instance.m_fEnemyFeedBackForce;
	}
	
	void OnTriggerEnter(Collider collider)
	{
	    if(collider.tag == "Player" || collider.tag == "Ghost" )
		{
			collider.SendMessage("ApplyJumperJump",m_fForceFeedBack);
			m_ParentGameObject.SendMessage("DestroyEnemy");
		}
	}
	
	void GameManagerInitialized(GameObject go)
	{
	}
}
