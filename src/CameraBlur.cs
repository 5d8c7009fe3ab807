/*
 * Fades the alpha of its UISprite toward 1 while the time-slow effect is on and toward 0 while it
 * is off. The on/off state arrives through the Messenger event TimeSlowEffect.
 */
using UnityEngine;

public class CameraBlur : MonoBehaviour
{
	ProceduralMaterial m_ProMat;
	UISprite m_ThisSprite;
	public string m_sSaturation;
	float m_fLerpValue;
	bool m_bTimeSlowEffect;
	public bool m_TimeSlowEffectTrue;
    
	void Start ()
	{
		m_fLerpValue = 0f;
		m_TimeSlowEffectTrue = false;
		m_ThisSprite = GetComponent<UISprite> ();
		// Start makes the sprite fully transparent, so the first fade begins from zero, matching
		// the reset m_fLerpValue.
		m_ThisSprite.color = new Color (m_ThisSprite.color.r,
		                                m_ThisSprite.color.g,
		                                m_ThisSprite.color.b,
		                                0f);
		Messenger.AddListener<bool> ("TimeSlowEffect", TimeSlowEffect);
	}
    
	void Update ()
	{
		if (m_TimeSlowEffectTrue) {
			Color thisColor = m_ThisSprite.color;
			// Each frame covers 10% of the remaining distance. From 0 the alpha goes 0.1, then
			// 0.19, then 0.271, so the length of the fade depends on frame rate.
			m_fLerpValue = Mathf.Lerp (m_fLerpValue, 1f, 0.1f);
			m_ThisSprite.color = new Color (thisColor.r, 
			                                thisColor.g,
			                                thisColor.b,
			                                m_fLerpValue);
		} else {
			Color thisColor = m_ThisSprite.color;
			m_fLerpValue = Mathf.Lerp (m_fLerpValue, 0f, 0.1f);
			m_ThisSprite.color = new Color (thisColor.r, 
			                                thisColor.g,
			                                thisColor.b,
			                                m_fLerpValue);
		}
	}
    
	void TimeSlowEffect (bool isTrue)
	{
		// Only records the flag; the fade itself happens in Update.
		m_TimeSlowEffectTrue = isTrue;
	}
}
