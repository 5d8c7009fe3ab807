/*
 * Drives one racer, either the human "Player" or an AI runner sharing this class, from race start
 * to the podium on top of PlatformControllerBase. Messenger events wire it up: StartRace calls
 * StartEngine, which enables control, and after that Update turns keys and touches into jumps and
 * power use. Update also feeds CalculateMovement and, once SetPodiumPosition has run, walks the
 * runner to its podium spot. Timed effects (super run, fattify, time freeze, shield) are flags
 * plus Invoke timers, and they check each other's flags so that only the last one to end restores
 * normal speed. Behaviour splits on tag == "Player": only that runner touches the HUD, camera,
 * points display and player stats.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu ("TinyRun/PlayerController")]
[RequireComponent (typeof(CharacterController))]
public class PlayerController : PlatformControllerBase
{
	
	public Power m_CurrentPower;
	public GameObject m_BulletPrefab;
	public GameObject m_PortalPrefab;
	public GameObject m_TrapPrefab;
	public GameObject m_FreezeBulletPrefab;
	public GameObject m_ShieldObject;
	public Transform m_BulletSpawnPoint;
	public bool m_bStartEngine;
	public Color m_FreezeColor;
	protected Color m_OriginalColor;
	protected int m_iTrailObjectIndex;
	public List <PlayerTrail> m_TrailObjectArray = new List<PlayerTrail>();
	/// <summary>
	/// Set by every PowerUp call and never read in this class.
	/// </summary>
	protected bool m_bDontConsiderTap;
	private int m_iJumpfingerId;
	private int m_iPowerfingerId;
	/// <summary>
	/// Not read or written in this class.
	/// </summary>
	public int m_iPlayerFinish;
	protected float m_fDecelerationFactor;
	/// <summary>
	/// Set to Time.time in Start and not read again here.
	/// </summary>
	private float m_fSaveTimePrivate;
	/// <summary>
	/// True while Update has found the runner pinned against a wall. It makes the restore in the
	/// else branch run once, on the first frame after the runner is free.
	/// </summary>
	protected bool m_PlayerStopped;
	/// <summary>
	/// Podium target from SetPodiumPosition. Update stops the runner once its x reaches this x.
	/// </summary>
	public Vector3 m_vPosition;
	[SerializeField]
	protected GameObject m_PlayerIndicator;
	[SerializeField]
	protected GameObject m_SpeechBubble;
	public PodiumData m_PodiumData;
	public AudioClip m_SpeedRun;
	public AudioClip m_EggHit;
	public AudioClip m_EggThrow;
	public AudioClip m_PortalHit;
	public AudioClip m_PortalThrow;
	public AudioClip m_TimeFreezeSound;
	public AudioClip m_PunchBoxThrow;
	public AudioClip m_PunchBoxHit;
	public AudioClip m_ShieldUse;
	public AudioClip m_ShieldDeflect;
	public AudioClip m_SpeedRunComment;
	public AudioClip m_DeathSound;
	public tk2dTextMesh m_PointsIndicator;
	[SerializeField]
	private List <Transform> m_PlatformListPlayer = new List<Transform>();
	protected tk2dSpriteAnimator m_ThisSprite;
	protected tk2dSpriteAnimator m_ShieldSprite;
	
	/// <summary>
	/// Race position where 1 is first. SetPlayerRank treats a lower number as an improvement.
	/// </summary>
	public int m_iPlayerCurrentRank;
	public string m_sPlayerName;
	protected Transform m_CameraFollowTransform;
	protected float m_OriginalAnimmationFPS;
	public int m_iPointsCollected;
	
	/// <summary>
	/// While true, Update fades m_PointsIndicator each frame until its alpha is nearly zero.
	/// </summary>
	private bool m_StartTextMeshAnimation;
	
	public string m_sPlayerState;
	public string m_sPlayerType;
	protected bool m_bAnimationSet;
	public bool m_bMoveToPodium;
	public AudioSource _AudioSourceControl;
	public bool m_PodiumReached;
	
	public void Awake ()
	{
		// Only the Player-tagged runner listens for awarded points, and its "+N" indicator starts
		// hidden. All runners listen for race start and manager setup.
		base.Awake();
		if( tag == "Player" )
		{
			Messenger.AddListener <int> ("PointsAwarded",PointsAwarded);
			m_PointsIndicator.gameObject.SetActive(false);
		}
		
		Messenger.AddListener <GameObject>("StartRace",StartEngine);
		Messenger.AddListener <GameObject> ("ManagerInitiated",ManagerInitialized);
		m_ThisSprite = GetComponent<tk2dSpriteAnimator>();
		// m_ShieldObject must be assigned, or this line throws.
		m_ShieldSprite = m_ShieldObject.GetComponent <tk2dSpriteAnimator>();
	}
	
	// Use this for initialization
	public virtual void Start ()
	{
		BaseStart();
		// Only the Player runner in single-player mode is moved 0.5 toward the camera and takes the
		// profile name.
		if( tag == "Player" && GameManager.Instance.m_GameMode == GameMode.SinglePlayer)
		{
			Messenger.Broadcast <GameObject> ("PlayerSpawnComplete",gameObject);
			transform.position += Vector3.forward*-0.5f;	
			m_sPlayerName = PlayerProfile.PlayerName;
		}
		
		
		m_fRespawnTime = GameManager.Instance.m_fRespawnTime;
		m_fDistanceOnPlatform = GameManager.Instance.m_fDistanceOnPlatform;
		// The starting sprite colour is saved here before any effect changes it.
		m_OriginalColor = GetComponent <tk2dSpriteAnimator>().Sprite.color;
		m_fSaveTimePrivate = Time.time;
		m_PlatformListPlayer = GameManager.Instance.m_CurrentLevelPlatformList;
		// Each pooled trail copies the runner's current sprite id, so the afterimages look like
		// this character.
		foreach( PlayerTrail trail in m_TrailObjectArray )
		{
			trail.ThisSprite.spriteId = GetComponent<tk2dSpriteAnimator>().Sprite.spriteId;
		}
		// A random value in 0.1 to 0.2 here. StopPlayerGradually later replaces it with one in 0.2
		// to 0.5.
		m_fDecelerationFactor = Random.Range(0.1f,0.2f);
		_AudioSourceControl = GetComponent<AudioSource>();
	}
	
	
	public virtual void StartEngine( GameObject arg1)
	{
		// Speed is set to 100 and then moved toward factor 1.0, the same pair of calls used after
		// a death and when a wall stop ends.
		AssignGameSpeed (100.0f);
		GetToGivenSpeed (1.0f);
		m_bStartEngine = true;
		
		// Unity's overloaded equality makes a destroyed component compare equal to null. This
		// guard skips the sprite and message work if the runner is gone when StartRace fires.
		if( this != null )
		{
			if( tag == "Player" )
			{
				int iSpriteId = m_PlayerIndicator.GetComponent <tk2dSprite>().GetSpriteIdByName("arrow");
				m_PlayerIndicator.GetComponent <tk2dSprite>().spriteId = iSpriteId;
			}
			else			
				SendMessage("ActivateObstacleJump", SendMessageOptions.DontRequireReceiver);
		}
		
		canControl = true;

	}
	
	// Update is called once per frame
	void Update ()
	{
		if( canControl)
		{
			// The keyboard jump is blocked after the finish. The power keys below check only
			// canControl, so they still fire.
			if(Input.GetKeyDown(KeyCode.Space) && canControl && !m_bFinishedRace)
			{
				jump.lastButtonTime = Time.time;
				HUDManager.Instance.JumpButtonClicked();
			}
				if(Input.GetKeyDown(KeyCode.LeftShift)||Input.GetKeyDown(KeyCode.LeftApple)||
				   Input.GetKeyDown(KeyCode.LeftControl)||Input.GetKeyDown(KeyCode.RightShift))
				{
					PowerUp();
				}
				if( !m_bFinishedRace)
				{
					for( int iTouchIndex = 0; iTouchIndex < Input.touchCount; ++iTouchIndex )
			    	{
				        
						if( Input.GetTouch( iTouchIndex ).phase == TouchPhase.Began )
				        {
							int fingerId = Input.GetTouch( iTouchIndex ).fingerId;
							// Unity touch y starts at the bottom, so touches in the top 20% of the
							// screen are ignored, as is any touch while paused. Touches right of
							// 55% of the width jump and touches left of 45% fire the power, so a
							// tap in the middle 10% band does nothing.
							if( Input.GetTouch( iTouchIndex ).position.y < Screen.height * 0.8f && GameManager.Instance.m_GameState!=GameState.Pause)
							{
								
								if( Input.GetTouch( iTouchIndex ).position.x > Screen.width * 0.55f)
								{
					                jump.lastButtonTime = Time.time;
									HUDManager.Instance.JumpButtonClicked();
									m_iJumpfingerId = fingerId;
								}
								if( Input.GetTouch( iTouchIndex ).position.x < Screen.width * 0.45f)
								{
									PowerUp();
									m_iPowerfingerId = fingerId;							
								}
							}
								
			        	}
			    	}
				
		
		// Equality with Sides alone means the runner is touching only a wall, not a wall and the
		// ground. When forward speed drops below 0.1 and no speed effect is running, speed is
		// reset. The else branch restores it once, on the first frame after the runner is free.
		if( movement.velocity.x <0.1f  && controller.collisionFlags == CollisionFlags.Sides && !m_bSuperRun && !m_bFreeze && !m_bTimeFreezed)
		{
			AssignGameSpeed (100.0f);	
				m_PlayerStopped = true;
			
				
		}
		else if(m_PlayerStopped)
		{
			GetToGivenSpeed (1.0f);
				m_PlayerStopped = false;
			
		}
				}
			// CalculateMovement runs only after StartEngine has set m_bStartEngine, so runners
			// stay still before the race starts.
			if(m_bStartEngine)
				CalculateMovement();

		}
		
		// Podium walk: this keeps running after the finish because it checks only canControl.
		// CancelRetainSpeed and the shield hiding repeat every frame until arrival.
		if(m_bMoveToPodium && canControl)
		{
			
			CancelRetainSpeed();
			
			m_ShieldObject.SetActive(false);
			// On arrival the runner is snapped to the target at z -0.5, and its control, this
			// component and the trail particles are all switched off. Ranks 1 to 3 play the Win
			// clip and every other rank plays Lose.
			if( m_CachedTransform.position.x >= m_vPosition.x)
			{
				canControl = false;
				m_bMoveToPodium = false;
				enabled = false;
				m_PlayerTrailEffect.particleSystem.Stop();
				m_CachedTransform.position = new Vector3(m_vPosition.x,m_vPosition.y,-0.5f);
				if(m_iPlayerCurrentRank < 4)
					Win();
				else
					Lose();
				
			}
			else
				CalculateMovement();
		}
			
		// The points text fades until its alpha drops below 0.001, then the fade stops.
		if(m_StartTextMeshAnimation)
		{
			FadeTextMesh();
			if( m_PointsIndicator.color.a < 0.001f )
				m_StartTextMeshAnimation = false;
		}
		
		
	}
	
	private void ResetInput()
	{
		m_iJumpfingerId = -1;
		m_iPowerfingerId = -1;
	}
	
	
	public override void OnDeath ()
	{
		// The death position is stored before the respawn search, which gets the platform list
		// cached in Start.
		m_vDeadPosition = transform.position;
		
		if( tag == "Player" )
		{
			Messenger.Broadcast <GameObject> ("StopCamera",gameObject);
		}
		FindClosestPlatformToReSpawn(m_PlatformListPlayer);
		// A runner that is time-frozen keeps its slowed speed. DeactivateTimeFreeze restores speed
		// when the freeze ends.
		if( !m_bTimeFreezed )
		{
			AssignGameSpeed(200);
			GetToGivenSpeed (1.0f);
		}
		// SendMessage reaches ResetPlayerState on every component of this object, including this
		// one. This clears super run, fattify and shield before base.OnDeath runs.
		gameObject.SendMessage("ResetPlayerState");
		
		base.OnDeath();
	}
	
	public virtual void SuperRun (float superRunTime)
	{
		// Super run is ignored while fattified or time-frozen. Calling it again during a super run
		// cancels the pending end and starts a new full duration.
		if( !m_bFreeze && !m_bTimeFreezed)
		{
			CancelInvoke("DeactivateSuperRun");
			m_sPlayerState="SuperRun";
			
            // We can not retain speed during super run
            CancelRetainSpeed();
				
			if( GameManager.Instance.m_bSoundFXOn )
				_AudioSourceControl.PlayOneShot(m_SpeedRun);
				
			// The boost multiplies the motor's initial speed, so with an initial speed of 10 and a
			// factor of 1.5 the runner gets 15. The time-freeze factor is not applied here, so a
			// later freeze can still slow the runner down.
			float fCurrentSpeed = mPlayerMotor.playerInitialSpeed * m_PlayerAttributes.m_fSuperRunFactor;
			AssignGameSpeed(fCurrentSpeed);
			m_bSuperRun = true;
			// A trail afterimage is placed at once and then every 0.1 seconds until
			// DeactivateSuperRun or ResetTrail cancels it.
			InvokeRepeating("CreateTrail",0.0f,0.1f);	
			mPlayerMotor.playerState = PlayerStates.SuperRun;		
			Invoke ("DeactivateSuperRun",superRunTime);
		}
	}
	
	public virtual void DeactivateSuperRun()
	{
		CancelInvoke("DeactivateSuperRun");	
		m_sPlayerState="Normal";	
		m_bSuperRun = false;
		GetToGivenSpeed (1.0f);
		mPlayerMotor.playerState = PlayerStates.Run;
		CancelInvoke("CreateTrail");
		ResetTrail();		
	}
	
	public virtual void Fattify()
	{
		// A second hit cancels the pending end, so the fattify timer restarts at full length.
		CancelInvoke("DeactivateFattify");
		m_sPlayerState="Fatified";
		if( GameManager.Instance.m_bSoundFXOn )
			_AudioSourceControl.PlayOneShot(m_EggHit);
		
        // We can not retain speed after being fattified
        CancelRetainSpeed();

		m_fFreezeSaveTime = Time.time;		
	    m_bFreeze = true;
				
		m_fFreezeTime = m_PlayerAttributes.m_fFreezeTime;
		ResetTrail();
		
		AssignGameSpeed(mPlayerMotor.playerFreezeSpeed);
		// Fattify overrides a running super run: its end timer is cancelled and its flag is
		// cleared here. DeactivateSuperRun is never called on this path.
		if( m_bSuperRun)
		{
			CancelInvoke("DeactivateSuperRun");
			m_bSuperRun = false;
			ResetTrail();
		}
		
		mPlayerMotor.playerState = PlayerStates.Freeze;
		Invoke ("DeactivateFattify",m_PlayerAttributes.m_fFreezeTime);	
					
	}
	
	public virtual void DeactivateFattify()
	{
		CancelInvoke("DeactivateFattify");
		m_bFreeze = false;			
		m_sPlayerState="Normal";
		// Speed is restored only if no time freeze is active. Otherwise DeactivateTimeFreeze
		// restores it later, because it checks m_bFreeze the same way.
		if( !m_bTimeFreezed)
		{
			AssignGameSpeed(mPlayerMotor.playerFreezeSpeed);
			GetToGivenSpeed(1.0f);
		}
		mPlayerMotor.playerState = PlayerStates.Run;
		
	}
	
	public void Slide()
	{			
		// The slide start time is saved and m_bSlide is set before ApplyJumperJump(100) and
		// GetToGivenSpeed(0.1) are called.
		m_fSlideSavedTime = Time.time;	
		m_bSlide = true;
		ApplyJumperJump(100);
		GetToGivenSpeed(0.1f);
			
	}
	
	public virtual void SetPlayerRank(int rank) 
	{ 
		// A message goes out only when the rank number falls, that is when the runner moves up.
		// The array holds type, old rank, new rank and character name in that order, for any
		// PositionChanged handler on this object or its children.
		if(rank < m_iPlayerCurrentRank)
		{
			object[] mParameters = new object[4];
			mParameters[0] = m_sPlayerType;
			mParameters[1] = m_iPlayerCurrentRank;
			mParameters[2] = rank;
			mParameters[3] = m_sCharacterName;
			BroadcastMessage("PositionChanged",mParameters, SendMessageOptions.DontRequireReceiver);
		}
			
		m_iPlayerCurrentRank = rank;
		// The HUD rank stops changing for the Player once the race is finished. The field still
		// updates.
		if( tag == "Player" && !m_bFinishedRace)
			HUDManager.Instance.UpdatePlayerRank(rank);
	}
	
	public void Neutralize( PowerUpType type )
	{
		// Only TimeFreeze has an effect, and only on a runner not already frozen. Other power
		// types pass through.
		if( m_bFinishedRace )
			return;
		if( controller != null && type == PowerUpType.TimeFreeze && !m_bTimeFreezed)
		{
			// An active shield takes the freeze instead. It breaks, and a deflection is counted
			// only if the stats table has this runner's name.
			if( m_bShieldActive )
			{
				ShieldDeactivated();
				if( GameManager.Instance.m_GameStats.ContainsKey(m_sPlayerName))
					GameManager.Instance.m_GameStats[m_sPlayerName].shield_deflections++;
				return;
			}
			CancelInvoke("DeactivateTimeFreeze");
			m_sPlayerState="TimeFreezed";
			m_bTimeFreezed = true;
			GetToGivenSpeed (m_PlayerAttributes.m_fTimeFreezeTimeFactor);
			m_fPrisonSaveTime = Time.time;
			// The player is slowed by the time-freeze factor, and DeactivateTimeFreeze is
			// scheduled after m_TimeFreezeTime.
			Invoke ("DeactivateTimeFreeze",m_PlayerAttributes.m_TimeFreezeTime);
		}
	}
	
	public virtual void DeactivateTimeFreeze()
	{	
		
		
		CancelInvoke("DeactivateTimeFreeze");
		// Broadcasts false on TimeSlowEffect and gives control back to the runner.
		Messenger.Broadcast <bool> ("TimeSlowEffect",false);
		m_sPlayerState="Normal";
		m_bTimeFreezed = false;
		canControl = true;
		// If the runner is still fattified, its slowed speed is kept. DeactivateFattify restores
		// speed later.
		if( !m_bFreeze )
		{
			AssignGameSpeed(mPlayerMotor.playerFreezeSpeed);	
			GetToGivenSpeed (1.0f);
		}
		
	}
	
	public virtual void ShieldActivated()
	{
		CancelInvoke("ShieldDeactivated");
		m_fShieldSaveTime = Time.time;
		m_bShieldActive = true;
		m_ShieldSprite.Play("Shield");
		// Calling this again cancels the earlier timer, so the shield lasts a full m_fShieldTime
		// from the latest activation.
		Invoke ("ShieldDeactivated",m_PlayerAttributes.m_fShieldTime);
		m_sPlayerState="ShieldActive";
	}
	
	public virtual void ShieldDeactivated()
	{
		m_bShieldActive = false;
		m_ShieldSprite.Play("ShieldBreak");
		m_sPlayerState="Normal";
		// The shield object is hidden only after the break animation finishes, in
		// ShieldDeactivateDelegate.
		m_ShieldSprite.AnimationCompleted = ShieldDeactivateDelegate;
		CancelInvoke("ShieldDeactivated");
		if( GameManager.Instance.m_bSoundFXOn )
			_AudioSourceControl.PlayOneShot(m_ShieldDeflect);
	}
	
	private void ShieldDeactivateDelegate( tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
	{
		m_ShieldObject.SetActive(false);
		// The callback removes itself, so later shield animations do not hide the object again.
		m_ShieldSprite.AnimationCompleted = null;
	}
	
	public virtual void ChangeState( PlayerStates state )
	{
			mPlayerMotor.playerState = state;
		
	}
	
	public void EdgeDetectionHelper()
	{
		bool bGround = false;
	
		// Despite its name, bGround is true whenever any side collision is present, ground contact
		// or not.
		if( ( controller.collisionFlags & CollisionFlags.Sides ) != 0 )
		{
			bGround = true;	
		}
		
		if( bGround)
		{
			m_bGroundAndSide = true;
			EdgeCorrection();
		}
		else
			m_bGroundAndSide = false;
		
	}

	
	public void EdgeCorrection()
	{
		RaycastHit forwardHit, downwardHit;
		// Two rays of length radius + 10 go from the edge-detection point, one forward and one
		// down.
		Physics.Raycast( edgeDetectionTransform.position, Vector3.right, out forwardHit, controller.radius + 10);
		
		Physics.Raycast( edgeDetectionTransform.position, Vector3.down, out downwardHit, controller.radius + 10);
		// Only when both rays miss is the runner moved up by radius - 10. With a radius of 15 that
		// is 5 units. A radius below 10 moves it down instead.
		if(downwardHit.collider == null && forwardHit.collider  == null)
		{
			Vector3 pos = transform.position;
			transform.position = new Vector3( pos.x, pos.y + (controller.radius - 10), pos.z);
		}
		
	}
	
	public virtual void ApplySpeedBoost()
	{
		SuperRun(m_PlayerAttributes.m_fSuperRunTime);
		
	}
	
	public virtual void PowerUp()
	{
		// The current power is consumed whatever its type. After the branch the slot is replaced
		// by a default Power and the HUD is told.
		m_bDontConsiderTap = true;
		
		
		if( m_CurrentPower.m_PowerType == PowerUpType.SuperRun)
		{
			SuperRun(m_PlayerAttributes.m_fSuperRunTime);
		}
		
		else if( m_CurrentPower.m_PowerType == PowerUpType.Egg)
		{
			GameObject TempBox = (GameObject)Instantiate(m_FreezeBulletPrefab,m_BulletSpawnPoint.position,m_BulletSpawnPoint.rotation);
			Physics.IgnoreCollision(TempBox.collider,gameObject.collider);
			BulletBase BulletInstance = TempBox.GetComponent<BulletBase>();
				BulletInstance.PlayerName = m_sPlayerName;
			BulletInstance.m_vDirection = movement.direction;
			// The egg's speed is the base egg speed plus the runner's speed, so it still pulls
			// ahead of a fast runner. The portal below uses a fixed speed.
			BulletInstance.m_fMoveSpeed = m_PlayerAttributes.m_EggSpeed + GetSpeed();
			BulletInstance.m_PlayerFiredThisPower = this;
			
			// This looks for a clip named after the character plus "Egg", and -1 means no such
			// clip. In that case the bullet picks its own sprite for the character.
			int iClipId = m_ThisSprite.Library.GetClipIdByName(m_sCharacterName + "Egg");
			if( iClipId != -1)
			{
				BulletInstance.m_ThisSprite.Library = m_ThisSprite.Library;
				BulletInstance.m_ThisSprite.DefaultClipId = iClipId;
			}
			else
				BulletInstance.SetSpriteForCurrentCharacter(m_sCharacterName);
			
			if( GameManager.Instance.m_bSoundFXOn )
			_AudioSourceControl.PlayOneShot(m_EggThrow);
		}
		else if (m_CurrentPower.m_PowerType == PowerUpType.PortalGun)
		{
			GameObject TempBox = (GameObject)Instantiate(m_PortalPrefab,m_BulletSpawnPoint.position,m_BulletSpawnPoint.rotation);
				// Physics.IgnoreCollision stops the projectile hitting the runner that fired it.
				// The trap reaches the same result through an IgnorePlayerCollision message to its
				// children.
				Physics.IgnoreCollision(TempBox.collider,gameObject.collider);
			PortalBase BulletInstance = TempBox.GetComponent<PortalBase>();
				  BulletInstance.PlayerName = m_sPlayerName;
				  BulletInstance.m_PlayerPosition = transform.position;
			BulletInstance.m_vDirection = movement.direction;
			BulletInstance.m_fMoveSpeed = m_PlayerAttributes.m_PortalSpeed;
			BulletInstance.m_PlayerFiredThisPower = this;
			if( GameManager.Instance.m_bSoundFXOn )
			_AudioSourceControl.PlayOneShot(m_PortalThrow);
			
		}
		else if (m_CurrentPower.m_PowerType == PowerUpType.Shield )
		{
			ShieldActivated();
			m_ShieldObject.SetActive(true);
			if( GameManager.Instance.m_bSoundFXOn )
				_AudioSourceControl.PlayOneShot(m_ShieldUse);
		}
		else if (m_CurrentPower.m_PowerType == PowerUpType.Trap )
		{
			GameObject TempBox = (GameObject)Instantiate(m_TrapPrefab,m_BulletSpawnPoint.position,m_BulletSpawnPoint.rotation);
			TrapBase TempBase = (TrapBase) TempBox.GetComponentInChildren(typeof(TrapBase));
			gameObject.SendMessage("UsedTrapJunction", SendMessageOptions.DontRequireReceiver); 	
				TempBase.m_PlayerName = m_sPlayerName;
				TempBase.m_PlayerFiredThisPower = this;
			TempBase.PunchForce = m_PlayerAttributes.m_PunchForce;
			TempBox.BroadcastMessage("IgnorePlayerCollision",gameObject.GetComponent < PlayerController > (),SendMessageOptions.DontRequireReceiver);
			
			int iClipId = m_ThisSprite.Library.GetClipIdByName(m_sCharacterName + "Trap");
			if( iClipId != -1)
			{
				TempBase.m_ThisSprite.Library = m_ThisSprite.Library;
				TempBase.m_ThisSprite.DefaultClipId = iClipId;
			}
			else
				TempBase.SetSpriteForCurrentCharacter(m_sCharacterName);
			if( GameManager.Instance.m_bSoundFXOn )
			_AudioSourceControl.PlayOneShot(m_PunchBoxThrow);
		}
		else if (m_CurrentPower.m_PowerType == PowerUpType.TimeFreeze )
		{
			print ("Called Time freeze for : " + m_sPlayerName);
			NeutralizerObject mTemp;
			mTemp = new NeutralizerObject();
			mTemp.m_Player = this;
			// Time freeze does not affect the user. m_bIgnoreTimeScale is set, and a Neutralize
			// broadcast carrying this runner goes out for the other runners to handle.
			m_bIgnoreTimeScale = true;
			mTemp.m_PowerType = PowerUpType.TimeFreeze;
			Messenger.Broadcast <NeutralizerObject> ("Neutralize",mTemp);
			CameraControl.instance.PlaySoundEffect(m_TimeFreezeSound);
		}
		BroadcastMessage("PowerUsed",m_CurrentPower.m_PowerType,SendMessageOptions.DontRequireReceiver);
		// This cancels any PowerUp call that was scheduled with Invoke.
		CancelInvoke ("PowerUp");
		m_CurrentPower = new Power();
		if( tag == "Player" )
			HUDManager.Instance.PowerChanged(m_CurrentPower.m_PowerType);
		
	}
	
	public virtual void AssignNewPower (Power power)
	{
		m_CurrentPower = power;
		if( tag == "Player" )
			HUDManager.Instance.PowerChanged(power.m_PowerType);
		
		// This needs an entry for m_sPlayerName in m_GameStats. Every collected power adds to the
		// total and to a counter for its type. A type with no case, such as None, adds only to the
		// total.
		GameStats props = GameManager.Instance.m_GameStats[m_sPlayerName];
		props.total_powers_collected++;
		
		switch( power.m_PowerType )
		{
		case PowerUpType.Egg:props.egg_collected++;break;
		case PowerUpType.PortalGun:props.portal_collected++;break;
		case PowerUpType.Shield:props.shield_collected++;break;
		case PowerUpType.SuperRun:props.speedrun_collected++;break;
		case PowerUpType.TimeFreeze:props.time_freeze_collected++;break;
		case PowerUpType.Trap:props.punchbox_collected++;break;
		}
	}
	
	public void CreateTrail() 
	{
		// Round-robin pool: with 5 trails the ninth call (index 8) uses slot 3. An empty list
		// would make the modulo throw.
		PlayerTrail mTempTrail = m_TrailObjectArray[ m_iTrailObjectIndex % m_TrailObjectArray.Count];
		if( !mTempTrail.gameObject.activeInHierarchy )
		{
			mTempTrail.gameObject.SetActive(true);
			mTempTrail.enabled = true;
		}
		mTempTrail.SetPosition( transform.position );
		
		mTempTrail.Activate();
		m_iTrailObjectIndex++;
		
	}
	
	public void ResetTrail()
	{
		CancelInvoke("CreateTrail");
		foreach( PlayerTrail mTempTrail in m_TrailObjectArray)
		{
			// Each trail is parked at local position (0, 0, 2) and deactivated, so the pool can be
			// reused.
			mTempTrail.transform.localPosition = new Vector3(0,0,2);
			mTempTrail.Deactivate();
		}
	}
	
	/// <summary>
	/// Clears super run, fattify, shield and trails at once and returns the motor to Run, without
	/// the speed changes the Deactivate methods make. A finished runner also has its animation
	/// stopped.
	/// </summary>
	public void ResetPlayerState()
	{
		CancelInvoke("CreateTrail");
		ResetTrail();
		if(m_bSuperRun)
		{
			m_bSuperRun = false;
		}
		if( m_bFreeze )
		{
			m_bFreeze = false;
		}
		if(m_bShieldActive)
		{
			
			m_bShieldActive = false;
			m_ShieldObject.SetActive(false);
		}
		
		mPlayerMotor.playerState = PlayerStates.Run;
		if(m_bFinishedRace)
			m_ThisSprite.Stop();
		
	}
	
	public void SetData (PodiumData data)
	{
		m_PodiumData = data;
	}
	public void Win()
	{
		// The clip name is the character name plus a suffix, so a character "X" plays "XWin". The
		// clip must exist in the sprite's library.
		m_ThisSprite.Play(m_sCharacterName+"Win");
	}
	
	public void RunnerUp()
	{
		m_ThisSprite.Play(m_sCharacterName+"RunnerUp");
	}
	
	public void Lose()
	{
		m_ThisSprite.Play(m_sCharacterName+"Lose");
	}
	
	public virtual void ManagerInitialized(GameObject go)
	{
	}
	
	public void PointsAwarded(int points)
	{
		// The points total grows only when the indicator exists, so an AI runner without one
		// collects nothing here.
		if( m_PointsIndicator != null )
		{
			m_PointsIndicator.gameObject.SetActive(true);
			m_PointsIndicator.color = new Color(1.0f,1.0f,1.0f,1.0f);
			m_PointsIndicator.text = "+" + points.ToString();
			m_PointsIndicator.Commit();
			m_StartTextMeshAnimation = true;
			m_iPointsCollected += points;
		}
	}
	
	public void FadeTextMesh()
	{
		// Lerping 5% toward transparent black each frame multiplies alpha by 0.95, so going from 1
		// to below 0.001 takes about 135 frames.
		m_PointsIndicator.color = Color.Lerp(m_PointsIndicator.color,new Color(0,0,0,0),0.05f);
		m_PointsIndicator.Commit();
	}
	
	public void StopPlayerGradually()
	{
			// Integer division: ranks 1 to 4 give (rank - 1) / 4 = 0, so Factor is 1, and ranks 5
			// to 8 give Factor 0.
			float Factor = ( 1 - (m_iPlayerCurrentRank-1) / 4 );
			AssignGameSpeed(mPlayerMotor.playerInitialSpeed * Factor);
			m_fDecelerationFactor = Random.Range(0.2f,0.5f);
			// The new random interval goes to ChangeRetainInvokeInterval before the target speed
			// factor is set to 0.
			ChangeRetainInvokeInterval(m_fDecelerationFactor);
			GetToGivenSpeed(0.0f);
			m_bAnimationSet = false;
			Debug.Log("StopPlayerGradually :: " + m_fDecelerationFactor);
	}
	
	public void ShowSpeechBubble(string message)
	{
		// The bubble replaces the arrow indicator for 2 seconds. A second call within that time
		// schedules another hide without cancelling the first.
		m_SpeechBubble.active = true;
		m_PlayerIndicator.active = false;
		tk2dTextMesh TempTextMesh = m_SpeechBubble.GetComponentInChildren<tk2dTextMesh>();
		TempTextMesh.text = message;
		TempTextMesh.Commit();
		Invoke("HideSpeechBubble",2.0f);
	}
	
	public void HideSpeechBubble()
	{
		CancelInvoke("HideSpeechBubble");
		m_SpeechBubble.active = false;
		m_PlayerIndicator.active = true;
	}
	
	public void MoveToPodium()
	{
		AssignGameSpeed(mPlayerMotor.playerFreezeSpeed);
		// Setting m_bFreeze also blocks SuperRun until the flag is cleared.
		m_bFreeze = true;
	}
	
	public void SetPodiumPosition(float x,float y, float z)
	{
		m_vPosition = new Vector3(x,y,z);
		// The order matters: effects are cleared first, then the runner is marked finished and
		// sent toward m_vPosition. Setting the power type to None blocks any leftover power.
		ResetPlayerState();
		m_bFinishedRace = true;
		m_bMoveToPodium = true;
		m_CurrentPower.m_PowerType = PowerUpType.None;
		AssignGameSpeed(mPlayerMotor.playerFreezeSpeed);
		m_bFreeze = true;
		
		if( tag == "Player" )
		{
			// Finish points are 100, 60 and 30 for ranks 1 to 3. They are added through
			// PointsAwarded before the total is written to the player stats.
			switch(m_iPlayerCurrentRank)
			{
			case 1: PointsAwarded(100);break;
			case 2: PointsAwarded(60);break;
			case 3: PointsAwarded(30);break;
			}
			GameManager.m_PlayerStats.m_iTotalPointsScored = m_iPointsCollected;
			BackgroundManager.instance.StopScrolling();
			Messenger.Broadcast <GameObject> ("StopCamera", gameObject);
		}
		// Outside single-player mode mData stays null and null is broadcast.
		PodiumData mData=null;
		if(GameManager.Instance.m_GameMode == GameMode.SinglePlayer)
		{
			if( tag == "Player" )
			{
				// In single-player mode the Player's time comes from m_fPlayerTime and
				// GetPlayerTimeString, while AI runners use the timer's current time. Outside
				// single-player mode, null is broadcast.
				mData= new PodiumData{m_sPlayerName = m_sPlayerName,
									  m_sCharacterName = m_sCharacterName,
							          m_fFinishedTimeFloat = GameTimer.instance.m_fPlayerTime,
							          m_iFinishedPosition = m_iPlayerCurrentRank,
							          m_sFinishedTime = GameTimer.instance.GetPlayerTimeString(),
							          m_sPlayerTag = tag
								};
			}
			else
			{
				mData= new PodiumData{m_sPlayerName = m_sPlayerName,
							          m_sCharacterName = m_sCharacterName,
							          m_fFinishedTimeFloat = GameTimer.instance.GetFloatValueTime(),
							          m_iFinishedPosition = m_iPlayerCurrentRank,
							          m_sFinishedTime = GameTimer.instance.GetCurrentTimeString(),
							          m_sPlayerTag = tag
								};
			}
		}
		Messenger.Broadcast <PodiumData> ("AddPlayerToFinishedList",mData);
	}
	
	public void SetPlayerTrail()
	{
		Material targetMaterial = GameManager.Instance.GetPlayerTrailMaterialByName(m_sCharacterName);
		// If the game manager returns no material for this character, the trail keeps its current
		// material.
		if(targetMaterial != null)
		{
			m_PlayerTrailEffect.particleSystem.renderer.material = targetMaterial;
		}
	}
}
