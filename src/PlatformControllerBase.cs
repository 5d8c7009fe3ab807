using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Motion of a racer: the run speed along direction, the vertical speed under gravity and a
/// sideways push from jump pads and knock-backs that lasts until the racer lands.
/// </summary>
[System.Serializable]
public class PlatformControllerMovement
{
	public Vector3 direction = Vector3.right;
	// The real displacement of the last move per second.
	public Vector3 velocity;
	public float speed;
	public float verticalSpeed;
	public float gravity;
	public float maxFallSpeed = 2000.0f;
	public Vector3 inAirVelocity;
	public CollisionFlags collisionFlags;
}

/// <summary>
/// A jump is asked for by stamping lastButtonTime with Time.time; it happens if the racer is on
/// the ground within timeout seconds of the stamp.
/// </summary>
[System.Serializable]
public class PlatformControllerJumping
{
	public float lastButtonTime = -10.0f;
	public float timeout = 0.15f;
	// Jump height in world units.
	public float originalJumpHeight;
	public bool jumping;
}

[System.Serializable]
public class PlatformControllerMotor
{
	public PlayerStates playerState = PlayerStates.Run;
	// Normal run speed.
	public float playerInitialSpeed;
	// Run speed while fattified.
	public float playerFreezeSpeed;
}

/// <summary>
/// Power tuning of a racer, filled from its CharacterAttribute.
/// </summary>
[System.Serializable]
public class PlatformControllerAttributes
{
	public float m_fSuperRunFactor;
	public float m_fSuperRunTime;
	public float m_fFreezeTime;
	public float m_TimeFreezeTime;
	public float m_fTimeFreezeTimeFactor;
	public float m_fShieldTime;
	public float m_EggSpeed;
	public float m_PortalSpeed;
	public float m_PunchForce;
	public float m_fSetTrapTime;
}

/// <summary>
/// Base of every racer (PlayerController and through it TinyAI): running, jumping, speed changes,
/// reactions to the world and death with respawn. It has no Start and no Update: the racers call
/// BaseStart from their Start and CalculateMovement from their Update.
/// </summary>
[RequireComponent (typeof(CharacterController))]
public class PlatformControllerBase : MonoBehaviour
{
	private static int s_iNextPlayerID = 1;

	public bool canControl;
	public CharacterController controller;
	public PlatformControllerMovement movement;
	public PlatformControllerJumping jump;
	public PlatformControllerMotor mPlayerMotor;
	public PlatformControllerAttributes m_PlayerAttributes;
	public Transform edgeDetectionTransform;
	public GameObject m_PlayerTrailEffect;

	public string m_sCharacterName;
	// Unique per racer; a time freeze skips only the racer with the sender's id.
	public int m_iPlayerID;

	public bool m_bFreeze;
	public bool m_bSuperRun;
	public bool m_bTimeFreezed;
	public bool m_bFinishedRace;
	public bool m_bShieldActive;

	protected Transform m_CachedTransform;
	protected bool m_bSlide;
	protected bool m_bGroundAndSide;
	protected bool m_bIgnoreTimeScale;
	protected float m_fSlideSavedTime;
	protected float m_fFreezeSaveTime;
	protected float m_fFreezeTime;
	protected float m_fPrisonSaveTime;
	protected float m_fShieldSaveTime;
	protected float m_fRespawnTime;
	protected float m_fDistanceOnPlatform;
	protected Vector3 m_vDeadPosition;
	protected int m_RandomNo;

	// Where the next respawn puts the racer, chosen by FindClosestPlatformToReSpawn.
	protected Vector3 m_vSpawnPoint;
	protected Vector3 m_vLastGroundPosition;
	// Set by PlayerStop(true): no more jumps, the racer only runs.
	protected bool m_bInputStopped;

	// The speed GetToGivenSpeed ramps to, one step of m_fRetainSpeedFactor x the initial speed
	// every m_fRetainSpeedInvokeInterval seconds.
	protected float m_fTargetSpeed;
	protected float m_fRetainSpeedInvokeInterval = 0.1f;
	protected float m_fRetainSpeedFactor = 0.1f;
	private int m_iBlinkCount;

	protected void Awake()
	{
		m_CachedTransform = transform;
		controller = GetComponent<CharacterController>();

		// Always new objects, so a racer never shares its state with the prefab it was made from.
		movement = new PlatformControllerMovement();
		jump = new PlatformControllerJumping();
		mPlayerMotor = new PlatformControllerMotor();
		m_PlayerAttributes = new PlatformControllerAttributes();

		m_iPlayerID = s_iNextPlayerID++;
		m_vLastGroundPosition = m_CachedTransform.position;
		m_vSpawnPoint = m_CachedTransform.position;

		// Walls, quicksand, breakable obstacles and jump triggers broadcast these for the human
		// racer only, so only the racer tagged "Player" listens.
		if (tag == "Player")
		{
			Messenger.AddListener<float>("AssignGameSpeed", AssignGameSpeed);
			Messenger.AddListener<float>("GetToGivenSpeed", GetToGivenSpeed);
			Messenger.AddListener<float>("ReducePlayerSpeed", ReducePlayerSpeed);
			Messenger.AddListener<float>("ApplyJumperJump", ApplyJumperJump);
		}
	}

	protected void BaseStart()
	{
		// The human runs with the attributes of the current character at its level, the AI with
		// the attributes of the level being raced.
		CharacterAttribute attributes;
		if (tag == "Player")
		{
			attributes = CharacterAttributeManager.CurrentCharacterAttributes;
		}
		else
		{
			attributes = ZoneManager.GetLevelInfoByLevelNumber(GameManager.Instance.m_CurrentGamePlayLevelNumber).AIAttributes;
		}
		AssignAttributes(attributes);

		if (GameManager.Instance != null)
		{
			if (GameManager.Instance.m_fRetainSpeedInvokeInterval > 0)
				m_fRetainSpeedInvokeInterval = GameManager.Instance.m_fRetainSpeedInvokeInterval;
			if (GameManager.Instance.m_fRetainSpeedFactor > 0)
				m_fRetainSpeedFactor = GameManager.Instance.m_fRetainSpeedFactor;
		}

		movement.direction = Vector3.right;
		movement.speed = 0.0f;
		mPlayerMotor.playerState = PlayerStates.Run;
		m_vLastGroundPosition = m_CachedTransform.position;
	}

	private void AssignAttributes(CharacterAttribute attributes)
	{
		mPlayerMotor.playerInitialSpeed = attributes.RunSpeed;
		mPlayerMotor.playerFreezeSpeed = attributes.RunSpeed * attributes.FattifyEffectSpeedReductionFactor;
		jump.originalJumpHeight = attributes.JumpHeight;

		m_PlayerAttributes.m_fSuperRunFactor = attributes.SuperRunSpeedFactor;
		m_PlayerAttributes.m_fSuperRunTime = attributes.SuperRunDuration;
		m_PlayerAttributes.m_fFreezeTime = attributes.FattifyEffectDuration;
		m_PlayerAttributes.m_TimeFreezeTime = attributes.FreezeTimeEffectDuration;
		m_PlayerAttributes.m_fTimeFreezeTimeFactor = attributes.FreezeTimeSpeedReductionFactor;
		m_PlayerAttributes.m_fShieldTime = attributes.ShieldEffectDuration;
		m_PlayerAttributes.m_EggSpeed = attributes.EggTravelSpeed;
		m_PlayerAttributes.m_PortalSpeed = attributes.PortalTravelSpeed;
		m_PlayerAttributes.m_PunchForce = attributes.PunchBoxPower;
	}

	#region Movement
	/// <summary>
	/// One frame of motion: gravity, a jump if one was asked for, the run along direction, then
	/// the move through the CharacterController.
	/// </summary>
	protected void CalculateMovement()
	{
		float deltaTime = Time.deltaTime;
		if (deltaTime <= 0.0f)
			return;

		movement.gravity = Mathf.Abs(Physics.gravity.y);
		bool bGrounded = controller.isGrounded;

		// On the ground a small downward speed keeps the racer in contact with it, unless a jump pad
		// or a knock-back has just launched it.
		if (bGrounded && !jump.jumping)
		{
			movement.verticalSpeed = -movement.gravity * deltaTime;
		}
		else
		{
			movement.verticalSpeed -= movement.gravity * deltaTime;
			movement.verticalSpeed = Mathf.Max(movement.verticalSpeed, -movement.maxFallSpeed);
		}

		if (bGrounded && !m_bInputStopped && Time.time < jump.lastButtonTime + jump.timeout)
		{
			movement.verticalSpeed = Mathf.Sqrt(2.0f * jump.originalJumpHeight * movement.gravity);
			jump.jumping = true;
			jump.lastButtonTime = -10.0f;
			if (mPlayerMotor.playerState == PlayerStates.Run)
				mPlayerMotor.playerState = PlayerStates.Jump;
		}

		Vector3 lastPosition = m_CachedTransform.position;
		Vector3 currentMovementOffset = movement.direction * movement.speed + new Vector3(0, movement.verticalSpeed, 0) + movement.inAirVelocity;
		movement.collisionFlags = controller.Move(currentMovementOffset * deltaTime);
		movement.velocity = (m_CachedTransform.position - lastPosition) / deltaTime;

		if ((movement.collisionFlags & CollisionFlags.Above) != 0 && movement.verticalSpeed > 0.0f)
		{
			movement.verticalSpeed = 0.0f;
		}

		if ((movement.collisionFlags & CollisionFlags.Below) != 0)
		{
			m_vLastGroundPosition = m_CachedTransform.position;
			movement.inAirVelocity = Vector3.zero;
			if (jump.jumping)
			{
				jump.jumping = false;
			}
			if (mPlayerMotor.playerState == PlayerStates.Jump || mPlayerMotor.playerState == PlayerStates.Bounced)
			{
				mPlayerMotor.playerState = PlayerStates.Run;
			}
		}
	}

	public float GetSpeed()
	{
		return movement.speed;
	}

	public Vector3 GetVelocity()
	{
		return movement.velocity;
	}
	#endregion

	#region Speed
	/// <summary>
	/// Sets the run speed at once; a ramp started by GetToGivenSpeed goes on from there.
	/// </summary>
	public void AssignGameSpeed(float speed)
	{
		movement.speed = speed;
	}

	/// <summary>
	/// Ramps the run speed to factor x the initial speed: 1 is the normal speed, 0 stops the
	/// racer.
	/// </summary>
	public void GetToGivenSpeed(float factor)
	{
		m_fTargetSpeed = factor * mPlayerMotor.playerInitialSpeed;
		CancelInvoke("RetainSpeed");
		InvokeRepeating("RetainSpeed", m_fRetainSpeedInvokeInterval, m_fRetainSpeedInvokeInterval);
	}

	public void CancelRetainSpeed()
	{
		CancelInvoke("RetainSpeed");
	}

	public void ChangeRetainInvokeInterval(float interval)
	{
		m_fRetainSpeedInvokeInterval = interval;
		if (IsInvoking("RetainSpeed"))
		{
			CancelInvoke("RetainSpeed");
			InvokeRepeating("RetainSpeed", m_fRetainSpeedInvokeInterval, m_fRetainSpeedInvokeInterval);
		}
	}

	private void RetainSpeed()
	{
		float fStep = Mathf.Max(mPlayerMotor.playerInitialSpeed * m_fRetainSpeedFactor, 0.01f);
		movement.speed = Mathf.MoveTowards(movement.speed, m_fTargetSpeed, fStep);
		if (Mathf.Approximately(movement.speed, m_fTargetSpeed))
		{
			movement.speed = m_fTargetSpeed;
			CancelInvoke("RetainSpeed");
		}
	}

	/// <summary>
	/// A breakable obstacle cuts the speed by factor; the racer then picks up speed again.
	/// </summary>
	public void ReducePlayerSpeed(float factor)
	{
		AssignGameSpeed(movement.speed * factor);
		GetToGivenSpeed(1.0f);
	}
	#endregion

	#region Reactions
	/// <summary>
	/// Launches the racer straight up; force is the vertical speed it leaves with.
	/// </summary>
	public void ApplyJumperJump(float force)
	{
		movement.verticalSpeed = force;
		jump.jumping = true;
		jump.lastButtonTime = -10.0f;
		if (mPlayerMotor.playerState == PlayerStates.Run)
			mPlayerMotor.playerState = PlayerStates.Jump;
	}

	/// <summary>
	/// Jump pad: launches the racer up and along direction with that force.
	/// </summary>
	public void ApplyJumperJump(float force, Vector3 direction)
	{
		Launch(force, direction);
	}

	/// <summary>
	/// Touching an enemy knocks the racer up and back.
	/// </summary>
	public void ApplyEnemyReaction(float force)
	{
		Launch(force, Vector3.left);
	}

	/// <summary>
	/// A punch box knocks the racer up and along direction.
	/// </summary>
	public void ApplyReaction(float force, Vector3 direction)
	{
		Launch(force, direction);
	}

	private void Launch(float force, Vector3 direction)
	{
		// Half way between up and direction; the sideways part lasts until the racer lands.
		Vector3 launch = (new Vector3(direction.x, 0, 0) + Vector3.up).normalized * force;
		movement.verticalSpeed = launch.y;
		movement.inAirVelocity = new Vector3(launch.x, 0, 0);
		jump.jumping = true;
		jump.lastButtonTime = -10.0f;
		if (mPlayerMotor.playerState == PlayerStates.Run)
			mPlayerMotor.playerState = PlayerStates.Bounced;
	}

	/// <summary>
	/// After smashing an obstacle the racer blinks for a second.
	/// </summary>
	public void PlayerInvisible()
	{
		m_iBlinkCount = 0;
		CancelInvoke("Blink");
		InvokeRepeating("Blink", 0.0f, 0.1f);
	}

	private void Blink()
	{
		tk2dSpriteAnimator animator = GetComponent<tk2dSpriteAnimator>();
		m_iBlinkCount++;
		if (animator == null || animator.Sprite == null)
		{
			CancelInvoke("Blink");
			return;
		}
		Color color = animator.Sprite.color;
		// Ten steps of 0.1 s, ending fully visible.
		color.a = (m_iBlinkCount < 10 && m_iBlinkCount % 2 == 1) ? 0.3f : 1.0f;
		animator.Sprite.color = color;
		if (m_iBlinkCount >= 10)
			CancelInvoke("Blink");
	}

	/// <summary>
	/// At the finish line: the racer no longer jumps. Control stays on, so the racer can still
	/// walk to its podium place.
	/// </summary>
	public void PlayerStop(bool stop)
	{
		m_bInputStopped = stop;
		if (stop)
		{
			jump.lastButtonTime = -10.0f;
			movement.inAirVelocity = Vector3.zero;
		}
	}
	#endregion

	#region Death
	public virtual void OnDeath()
	{
		StartCoroutine("Spawn");
	}

	/// <summary>
	/// The racer waits m_fRespawnTime where it died, then comes back at the point
	/// FindClosestPlatformToReSpawn chose.
	/// </summary>
	IEnumerator Spawn()
	{
		bool bCouldControl = canControl;
		canControl = false;
		mPlayerMotor.playerState = PlayerStates.Dead;

		yield return new WaitForSeconds(m_fRespawnTime);

		// Read only now: TinyAI picks the platform after starting this coroutine.
		m_CachedTransform.position = new Vector3(m_vSpawnPoint.x, m_vSpawnPoint.y, m_CachedTransform.position.z);
		movement.verticalSpeed = 0.0f;
		movement.inAirVelocity = Vector3.zero;
		movement.velocity = Vector3.zero;
		jump.jumping = false;
		jump.lastButtonTime = -10.0f;

		if (m_bFreeze)
			mPlayerMotor.playerState = PlayerStates.Freeze;
		else if (m_bSuperRun)
			mPlayerMotor.playerState = PlayerStates.SuperRun;
		else
			mPlayerMotor.playerState = PlayerStates.Run;

		if (bCouldControl)
			canControl = true;

		// The human racer stopped the camera when it died.
		if (tag == "Player")
		{
			Messenger.Broadcast<GameObject>("EnableCamera", gameObject);
		}
	}

	/// <summary>
	/// Chooses the respawn point: on the nearest platform whose start is at or behind the death
	/// position, m_fDistanceOnPlatform along it and just above its top.
	/// </summary>
	public void FindClosestPlatformToReSpawn(List<Transform> platforms)
	{
		Transform closestPlatform = null;
		Bounds closestBounds = new Bounds();
		if (platforms != null)
		{
			foreach (Transform platform in platforms)
			{
				if (platform == null)
					continue;

				Bounds bounds = GetPlatformBounds(platform);
				if (bounds.min.x > m_vDeadPosition.x)
					continue;

				if (closestPlatform == null || bounds.min.x > closestBounds.min.x ||
				    (bounds.min.x == closestBounds.min.x && bounds.max.y > closestBounds.max.y))
				{
					closestPlatform = platform;
					closestBounds = bounds;
				}
			}
		}

		// Counts the death in the race stats (EventsTracker) under the platform it respawns on.
		BroadcastMessage("Suicide", closestPlatform != null ? closestPlatform.name : string.Empty, SendMessageOptions.DontRequireReceiver);

		if (closestPlatform == null)
		{
			// No platform behind: back to where the racer last stood.
			m_vSpawnPoint = m_vLastGroundPosition;
			return;
		}

		float x = Mathf.Min(closestBounds.min.x + m_fDistanceOnPlatform, closestBounds.max.x);
		float y = closestBounds.max.y + controller.height * 0.5f + 1.0f;
		m_vSpawnPoint = new Vector3(x, y, m_CachedTransform.position.z);
	}

	private Bounds GetPlatformBounds(Transform platform)
	{
		Collider platformCollider = platform.collider;
		if (platformCollider == null)
			platformCollider = platform.GetComponentInChildren<Collider>();
		if (platformCollider != null)
			return platformCollider.bounds;
		return new Bounds(platform.position, Vector3.zero);
	}
	#endregion
}
