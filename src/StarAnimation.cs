/*
 * Once triggered, moves the star toward a screen position converted to world space at the star's
 * own depth. It fades alpha by 0.1 per frame and destroys the star within 100 units of the target.
 */
using UnityEngine;

public class StarAnimation : MonoBehaviour
{
	public Vector3 m_vTargetScreenPosition;
	public bool m_bTriggerAnimation;
	public float m_fEffectSpeed;
	public tk2dSprite m_Sprite;
	
	float m_fSpriteAlpha;
	// Use this for initialization
	void Start()
	{
		m_Sprite = GetComponent<tk2dSprite>();
		m_fSpriteAlpha = m_Sprite.color.a;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (m_bTriggerAnimation)
		{
			Animate();
		}
	}
	
	void Animate()
	{
		Vector3 target = Camera.mainCamera.ScreenToWorldPoint(m_vTargetScreenPosition);
		target = new Vector3(target.x, target.y, transform.position.z);
		m_fSpriteAlpha -= 0.1f;
		m_Sprite.color = new Color(m_Sprite.color.r, m_Sprite.color.g, m_Sprite.color.b, m_fSpriteAlpha);
		// Slerp by speed times frame time covers that fraction of the remaining path each frame.
		transform.position = Vector3.Slerp(transform.position, target, m_fEffectSpeed * Time.deltaTime);
		if (Vector3.Distance(transform.position, target) < 100)
		{
			Destroy(gameObject);
		}
	}
}
