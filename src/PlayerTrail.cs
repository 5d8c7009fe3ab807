/*
 * Trail sprite that copies the parent animator's frame and color, holds a position set from
 * outside, and fades toward transparent. Start initializes it and then deactivates its object;
 * Activate restores full opacity and the parent's current frame.
 */
using UnityEngine;

public class PlayerTrail : MonoBehaviour
{
	private tk2dSprite m_ThisSprite;
	
	public tk2dSprite ThisSprite
	{
		get
		{
			return m_ThisSprite;
		}
	}
	
	public tk2dSpriteAnimator m_ParentSprite;
	private bool m_StartTrail;
	private Color m_InitialColor;
	private float m_fAlpha;

	Vector3 m_vSetPosition;
	
	void Awake()
	{
		m_ThisSprite = GetComponent<tk2dSprite>();
	}
	
	void Start()
	{
		Init();
		Deactivate();
	}
	
	void Update()
	{
		transform.position = m_vSetPosition;
		
		// Keeps 90% of the alpha each frame (1.0, 0.9, 0.81...), so the fade speed depends on
		// frame rate.
		m_fAlpha = Mathf.Lerp(m_fAlpha, 0.0f, 0.1f);
		
		m_ThisSprite.color = new Color(m_InitialColor.r, m_InitialColor.g, m_InitialColor.b, m_fAlpha);
	}
	
	public void Init()
	{
		m_StartTrail = true;
		m_ThisSprite = GetComponent<tk2dSprite>();
		m_ThisSprite.color = m_ParentSprite.Sprite.color;
		m_InitialColor = m_ParentSprite.Sprite.color;
		m_ThisSprite.spriteId = m_ParentSprite.Sprite.spriteId;
		
		m_fAlpha = 1.0f;
	}
	
	public void Activate()
	{		
		m_fAlpha = 1.0f;
		m_ThisSprite.spriteId = m_ParentSprite.Sprite.spriteId;
	}
	
	public void Deactivate()
	{
		enabled = false;
		gameObject.SetActive(false);
	}
	
	public void SetPosition(Vector3 pos)
	{
		m_vSetPosition = pos;
	}
}
