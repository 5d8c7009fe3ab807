/*
 * Default iBullet behaviour that moves the bullet right every frame and resolves hits on players
 * and ghosts. A hit on a racer who has finished is ignored. A shield absorbs the bullet and is
 * deactivated. Otherwise the firer is told through PowerHit, and an egg fattifies the target,
 * posts console text and records stats before the bullet is destroyed.
 */
using UnityEngine;

public class BulletNormal : iBullet {
	
	public BulletBase  parent;
	private GameObject m_MyGameObject;
	
	public BulletNormal(BulletBase p)
	{
		parent = p;
		
	}
	
	public void Start(GameObject go)
	{
		 m_MyGameObject = go;
		if(!GameManager.Instance.m_bSoundFXOn)
		{
			// With sound effects off, the bullet's own audio source is stopped right after it
			// spawns.
			parent.GetComponent<AudioSource>().Stop();
		}
	}
	
	
	
	public void OnTriggerEnter(Collider incoming)
	{
		
		if(incoming.tag == "Ghost" || incoming.tag == "Player")
		{
			PlayerController playerControllerHit = incoming.GetComponent<PlayerController>();
			
			// Finished racers are skipped without destroying the bullet, so it passes through
			// them.
			if(playerControllerHit.m_bFinishedRace == true)
				return;
			
			if(playerControllerHit.m_bShieldActive)
			{
				playerControllerHit.ShieldDeactivated();
				parent.DestroyGameObject(m_MyGameObject,0);
				GameManager.Instance.m_GameStats[playerControllerHit.m_sPlayerName].shield_deflections++;
				return;
			}
			
			parent.SpecialEffect();
			
			 // PowerHit receives, in order: the firer's rank, the power type, the target's rank
			 // and the target's state.
			 object [] args = new object[4] {  parent.m_PlayerFiredThisPower.m_iPlayerCurrentRank, parent.m_AssociatedPower.m_PowerType, playerControllerHit.m_iPlayerCurrentRank, playerControllerHit.m_sPlayerState};
			 parent.m_PlayerFiredThisPower.BroadcastMessage("PowerHit", args,SendMessageOptions.DontRequireReceiver);
			
			if(parent.m_AssociatedPower.m_PowerType == PowerUpType.Egg)
			{
				playerControllerHit.Fattify();
				
				string getmessage = string.Empty;
				
				if(playerControllerHit.tag == "Player")
				{
					getmessage = parent.m_PlayerName + " fattified You";
				}
				else
				{
					getmessage = parent.m_PlayerName + " fattified " + playerControllerHit.m_sPlayerName;
				}
				Messenger.Broadcast<string>("UpdateConsoleWindow",getmessage);
				
				
				
				
				if(parent.m_PlayerFiredThisPower.tag == "Player")
				{
					parent.m_PlayerFiredThisPower.ShowSpeechBubble("Got you,\n"+playerControllerHit.m_sPlayerName+"!");
				}
				
				
				if(GameManager.Instance.m_bSoundFXOn)
				{
					playerControllerHit._AudioSourceControl.PlayOneShot(parent.m_Soundfx);
				}
				
				Util.Log("[egg] - "+playerControllerHit.m_sPlayerName);
				GameManager.Instance.m_GameStats[playerControllerHit.m_sPlayerName].hit_by_egg++;
			}
			// For power types other than Egg, a hit only plays the effect and sends PowerHit
			// before the bullet is destroyed here.
			parent.DestroyGameObject(m_MyGameObject,0);
		}
	}
	
	
	//iBulletImplementation
	
	public void Update()
	{
		parent.m_ThisTransform.Translate(parent.m_vDirection * parent.m_fMoveSpeed * Time.deltaTime);
	}
	
}
