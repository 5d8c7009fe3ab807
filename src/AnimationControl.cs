/*
 * Plays tk2d animation clips named by a character prefix plus a state suffix. The state comes from
 * a PlayerController, a TinyAI or, in ghost play, GhostAi. Each clip starts once when its state
 * begins, and its flag is cleared when the state ends so the clip can play again next time.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSpriteAnimator))]
public class AnimationControl : MonoBehaviour
{
	public tk2dSpriteAnimator m_PlayerAnimatedSprite;
	public string m_sPlayerAtlas;
	PlayerStates m_PlayerState;
	
	#region all the bool we need for animation detection
	bool m_bRunning;
	bool m_bJumping;
	bool m_bLanding;
	bool m_bFlying;
	bool m_bSliding;
	bool m_bWaterSliding;
	bool m_bDead;
	bool m_bBounced;
	bool m_bFreezed;
	#endregion
	
	void Start()
	{
		// Only when no prefix is set in the inspector does it fetch the animator and take the
		// prefix from PlayerController; otherwise the animator must already be assigned.
		if(string.IsNullOrEmpty(m_sPlayerAtlas))
		{
			m_PlayerAnimatedSprite = GetComponent<tk2dSpriteAnimator>();
			
			PlayerController thePlayer = GetComponent<PlayerController>();
			m_sPlayerAtlas = thePlayer.m_sCharacterName;
		}
	}
	
	void Update()
	{
		// first we grab the state from player
		if(GetComponent<PlayerController>() != null)
		{
			m_PlayerState = GetComponent<PlayerController>().mPlayerMotor.playerState;
		}
		
		// now tinyAI
		if(GetComponent<TinyAI>() != null)
		{
			m_PlayerState = GetComponent<TinyAI>().mPlayerMotor.playerState;
		}
		
		// now for the ghost
		if(GameManager.Instance != null)
		{
			if(GameManager.Instance.m_GameState == GameState.GhostPlay)
			{
				// Checked last, so the ghost-play state overrides the other sources.
				m_PlayerState = GhostAi.m_PlayerState;
			}
		}
		if(m_PlayerState == PlayerStates.Run)
		{
			if(!m_bRunning)
			{
				m_PlayerAnimatedSprite.Play(m_PlayerAnimatedSprite.Library.GetClipByName(m_sPlayerAtlas+"Run"));
				m_bRunning = true;
			}
		}
		
		if(m_PlayerState == PlayerStates.Freeze)
		{
			if(!m_bFreezed)
			{
				m_PlayerAnimatedSprite.Play(m_PlayerAnimatedSprite.Library.GetClipByName(m_sPlayerAtlas+"FatRun"));
				
				m_bFreezed = true;
			}
		}
		
		if(m_PlayerState != PlayerStates.Run)
		{
			m_bRunning = false;
		}
		
		if(m_PlayerState != PlayerStates.Freeze)
		{
			m_bFreezed = false;
		}
	}
}
