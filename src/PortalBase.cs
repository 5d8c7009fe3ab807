using UnityEngine;

/// <summary>
/// Portal power-up; reuses the bullet fields but runs PortalNormal behaviour.
/// </summary>
public class PortalBase : BulletBase {

	/// <summary>
	/// Hides BulletBase.instance, so base members see a different field from this one.
	/// </summary>
	public iBullet instance;
	
	public Vector3 m_PlayerPosition;
	public Vector3 m_DestiantionPortalPosition;
	public Vector3 m_vTeleportedPosition;
	public bool m_bTeleportComplete;
	
	public GameObject m_PortalSprite;
	
	public float m_CurrentScale = 1;
	
	public float m_DistanceDivideFactor;
	public float m_fPointsMultiplyFactor;
	
	public bool m_bHit;
	
	public float m_TimeLag;
	
	void Awake()
	{
		tag = "Power";
		// As with bullets, only single-player mode sets instance; other modes leave it null.
		if(GameManager.Instance.m_GameMode == GameMode.SinglePlayer)
		{
			instance = new PortalNormal(this);
		}
		
	}
	// Use this for initialization
	void Start () {
		
		Destroy(gameObject,m_fDestroyTime);
		m_vDirection = Vector3.right;
		
		m_ThisTransform = transform;
		// Scaling factors come from GameManager when the portal starts.
		m_DistanceDivideFactor = GameManager.Instance.m_DistanceDivideFactor;
		m_fPointsMultiplyFactor = GameManager.Instance.m_PortalPointsMultiplyFactor;
		m_AudioSource = GetComponent<AudioSource>();
		instance.Start(gameObject);
		
	}
	
	// Update is called once per frame
	void Update () {
		instance.Update();
	}
	
	void OnTriggerEnter(Collider incoming)
	{
		instance.OnTriggerEnter(incoming);
	}
}
