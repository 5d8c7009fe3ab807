/*
 * Patrolling enemy. Horizontally it turns when a downward ray from a probe at its leading edge
 * finds no ground, or when m_fSwitchSideInterval seconds pass. Vertically it moves between its
 * start height and a computed top. Contact with a player or ghost sends ApplyEnemyReaction and
 * runs DestroyEnemy, which plays the hit sound, spawns the explosion and starts the death
 * animation.
 */
using UnityEngine;

public class MovingEnemy : Enemy {
	
	public float m_fDistance = 200;
	public Transform m_RaycastPoint;
	private bool m_bToggleSide;
	public float m_fRunSpeed;
	
	private bool m_bDone;
	Vector3 m_vInitialDirection;
	
	private bool m_bIsGrounded;
	
	private float m_fSaveTime;
	
	public float m_fInterval;
	
	public bool m_bVertical;
	
	public float m_fVerticalLimitInBlock;
	
	Vector3 m_vInitialPosition;
	float m_fVerticalMax;
	
	public float m_fSwitchSideInterval;
	
	public string m_sAnimationName;
	
	void Awake()
	{
		Messenger.AddListener<GameObject>("ManagerInitiated",ManagerInitialized);
	}
	
	// Use this for initialization
	void Start () {
		
		base.Start();
		
		m_vInitialPosition = transform.position;
		if(!m_bVertical)
		{
			// Extents are half sizes, so the probe sits on the collider's edge: half its width
			// along x, or half its height along y for vertical enemies.
			m_RaycastPoint.localPosition = new Vector3( (transform.GetComponent<BoxCollider>()).extents.x, 0,0);
		}
		else
		{
			m_RaycastPoint.localPosition = new Vector3(0,transform.GetComponent<BoxCollider>().extents.y,0);
		}
		
		
		m_vInitialDirection = m_RaycastPoint.position - m_vInitialPosition;
		m_vInitialDirection = m_vInitialDirection.normalized;
		
		// The top is m_fVerticalLimitInBlock times 65 above the start; for example, a value of 3
		// at y = 100 gives 3 * 65 + 100 = 295.
		m_fVerticalMax = m_fVerticalLimitInBlock * 65f + transform.position.y;
		
		AIManager.instance.m_ListofDecisionMakingPoints.Add(new DecisionMakingPoint(m_vDecisionPoint,transform,ObjectType.Obstacle));
		
	}
	
	void OnDestroy()
	{
		
	}
	
	// Update is called once per frame
	protected virtual void Update () {
		if(!m_bEnemyDead)
		{
			Movement();
		}
	}
	
	protected override void Attack()
	{
		base.rigidbody.isKinematic = false;
		base.rigidbody.AddForce(Vector3.up * 1000,ForceMode.VelocityChange);
		m_bIsGrounded = false;
		m_fSavedTime = Time.time;
	}
	
	protected override void Movement()
	{
		Ray ray = new Ray(m_RaycastPoint.position,Vector3.down);
		
		RaycastHit hit;
			
		    Physics.Raycast(ray,out hit);
			
			// A missing hit means the probe has passed the edge of the ground, and the timer turns
			// the enemy even on long ground. Vertical enemies ignore this branch.
			if(hit.collider == null || (Time.time - m_fSavedTime) > m_fSwitchSideInterval)
			{
			    if(!m_bVertical)
				{
				   m_bToggleSide = !m_bToggleSide;
				   GetComponent<tk2dSprite>().FlipX = m_bToggleSide;
			       Vector3 vector = m_RaycastPoint.localPosition;
			       // Mirroring the probe's x moves it to the new leading edge, matching the
			       // flipped sprite and the reversed direction.
			       m_RaycastPoint.localPosition = new Vector3(-vector.x, vector.y,vector.z);
			           m_vInitialDirection *= -1;
					m_fSavedTime = Time.time;
				}
			}
			
			if(m_bVertical)
			{
				Vector3 vector = m_RaycastPoint.localPosition;
				
				// Vertical motion bounces: at or below the start height the enemy heads up, and
				// above the top it heads down.
				if(transform.position.y <= m_vInitialPosition.y)
				{
					m_vInitialDirection = transform.up;
				}
				
				if(transform.position.y > m_fVerticalMax)
				{
					m_vInitialDirection = -transform.up;
				}
			}
		
		transform.Translate((m_fRunSpeed * Time.deltaTime *m_vInitialDirection));
	}
	
	void OnTriggerEnter(Collider incoming)
	{
		if(incoming.tag == "Player" || incoming.tag == "Ghost")
		{
			incoming.SendMessage("ApplyEnemyReaction",m_fForceFeedback);
			DestroyEnemy();
		}
	}
	
	protected override void DestroyEnemy()
	{
		CameraControl.instance.PlaySoundEffect(m_HitSound);
		
		if(m_Explosion != null)
		{
			GameObject go = Instantiate(m_Explosion,transform.position,transform.rotation) as GameObject;
			go.transform.parent = transform.parent;
		}
		
		// With no animation name the method returns before m_bEnemyDead is set, so Update keeps
		// moving the enemy.
		if(m_sAnimationName == string.Empty)
		{
			return;
		}
		Animation(m_sAnimationName);
		m_bEnemyDead = true;
	}
	
	/// <summary>
	/// Both toggles also cover the head trigger, so contact from the side and from above switch
	/// together.
	/// </summary>
	public void DisableCollider(GameObject go)
	{
		if(collider != null)
		{
			collider.enabled = false;
		}
		
		if(m_HeadTrigger != null)
		{
		    m_HeadTrigger.collider.enabled = false;
		}
	}
	
	public void EnableCollider(GameObject go)
	{
		if(collider != null)
		{
			collider.enabled = true;
		}
		if(m_HeadTrigger != null)
		{
		    m_HeadTrigger.collider.enabled = true;
		}
	}
	
	void ManagerInitialized(GameObject arg1)
	{
	}
}
