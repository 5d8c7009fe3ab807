/*
 * Broadcasts ApplyJumperJump with m_fForceFeedBack when the player enters the trigger.
 */
using UnityEngine;

public class JumpTrigger : MonoBehaviour {
	
	public float m_fForceFeedBack;
	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if(collider.tag == "Player")
		{
			Messenger.Broadcast<float>("ApplyJumperJump",m_fForceFeedBack);
		}
	}
}
