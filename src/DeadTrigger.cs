/*
 * Kill zone: a kinematic trigger without gravity. When a player, ghost or AI player enters, it
 * plays that player's death sound if sound effects are on and sends it OnDeath.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody),typeof(BoxCollider))]
public class DeadTrigger : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		rigidbody.isKinematic = true;
		rigidbody.useGravity = false;
		
		GetComponent<BoxCollider>().isTrigger = true;		
	}
	
	void OnTriggerEnter(Collider incoming)
	{
		if(incoming.tag == "Player" || incoming.tag == "Ghost" || incoming.tag == "AIPlayer")
		{
			PlayerController pc = incoming.GetComponent<PlayerController>();
			if(GameManager.Instance.m_bSoundFXOn)
			{
				pc._AudioSourceControl.PlayOneShot(pc.m_DeathSound);
			}
			incoming.SendMessage("OnDeath");
		}
	}
}
