/*
 * MonoBehaviour shell for a fired power. Awake creates a behaviour object implementing iBullet,
 * and Start, Update and OnTriggerEnter forward to it. The remaining public methods are helpers
 * that the behaviour calls back, such as SpecialEffect and DestroyGameObject. Start schedules
 * self-destruction after m_fDestroyTime seconds and caches the transform and audio source that the
 * behaviour reads.
 */
using UnityEngine;

public class BulletBase : MonoBehaviour {
	
	public iBullet instance;
	
	public Power m_AssociatedPower;
	public float m_fMoveSpeed;
	public Vector3 m_vDirection;
	
	bool m_bHitComplete;
	
	public float m_fDestroyTime;
	public GameObject m_SFX;
	
	public AudioClip m_Soundfx;
	
	public string m_PlayerName;
	public string PlayerName
	{
		get { return m_PlayerName;}
		set { m_PlayerName = value;}
	}
	public Transform m_ThisTransform;
	public AudioSource m_AudioSource;
	
	public PlayerController m_PlayerFiredThisPower;
	
	public tk2dSpriteAnimator m_ThisSprite;
	
	public float m_TimeLag;
	
	void Awake()
	{
		tag = "Power";
		// instance is set only in single-player mode; in any other mode Start, Update and OnTriggerEnter
		// would dereference a null instance.
		if(GameManager.Instance.m_GameMode == GameMode.SinglePlayer)
		{
			instance = new BulletNormal(this);
		}
		
	}
	// Use this for initialization
	void Start () {
		
		Destroy(gameObject,m_fDestroyTime);
		// Start always resets the direction to right, overriding any value set in the Inspector.
		m_vDirection = Vector3.right;
		
		m_ThisTransform = transform;
		m_AudioSource = GetComponent<AudioSource>();
		instance.Start(gameObject);
	}
	
	public void SetSpriteForCurrentCharacter(string characterName)
	{
		// The clip is looked up as the character name plus Egg, so a character named Hen uses clip
		// HenEgg; -1 means there is no such clip, and the current default clip is kept.
		int spriteId = m_ThisSprite.Library.GetClipIdByName(characterName+"Egg");
		if(spriteId != -1)
		{
			m_ThisSprite.DefaultClipId = spriteId;
		}
	}
	
	void OnTriggerEnter(Collider incoming)
	{
		instance.OnTriggerEnter(incoming);
	}
	
	private void Update()
	{
	    instance.Update();
	}
	
	public void SpecialEffect()
	{
		if(m_SFX != null)
		{
			Instantiate(m_SFX,transform.position,Quaternion.identity);
		}
	}
	
	public void LogMessage(string message)
	{
	}
	
	public void DestroyGameObject(GameObject go , float time)
	{
		// A time of zero or less destroys immediately; a positive time delays destruction by that
		// many seconds.
		if(time > 0)
		{
			Destroy(go,time);
		}
		else
		{
			Destroy(go);
		}
	}
	
	public void GetPower(GameObject go)
	{
		go.SendMessage("SetPower", m_AssociatedPower,SendMessageOptions.DontRequireReceiver);
	}
}
