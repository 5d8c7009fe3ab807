/*
 * Shows a sliding challenge notification. ShowChallenge sizes the label, fits a background sprite
 * and a tick mark around it, plays the TweenPosition forward and plays a sound. When the tween
 * finishes, AnimationFinished schedules HideChallenge three seconds later. HideChallenge clears
 * the finish callback and plays the tween backward, so the notification slides back out.
 */
using UnityEngine;

public class ChallengeNotificationScript : MonoBehaviour 
{
/////member variables for class/////
	public 	UISprite 	m_ChallengeBG;
	public	UISprite	m_TickMark;
	public	UILabel		m_ChallengeText;
	
	private	TweenPosition m_PositionAnim;
	public AudioClip m_ChallengeComplete;
/////public methods for class/////
	void Start () 
	{
		
	}
	public void ShowChallenge(ChallengeInfo info)
	{
		// A hide still pending from the previous notification would cut this one short.
		CancelInvoke("HideChallenge");
		m_PositionAnim = GetComponent<TweenPosition>();
		// A lineWidth of 0 lets the label measure its unwrapped width, and text wider than 70% of
		// the screen is then wrapped to that width.
		m_ChallengeText.lineWidth = 0;
		m_ChallengeText.text = info.Description;
		float width = m_ChallengeText.relativeSize.x * m_ChallengeText.cachedTransform.localScale.x;
		if(width>Screen.width*0.7f)
		{
			m_ChallengeText.lineWidth = (int)(Screen.width*0.7f);
		}
		Bounds ChallBounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
		
		Vector3 fBackgroundScale = m_ChallengeBG.cachedTransform.localScale;
		// With scale reset to one, the sprite's pixel size is the content bounds plus 20 of
		// padding.
		m_ChallengeBG.transform.localScale = Vector3.one;
		
		(m_ChallengeBG.GetComponent(typeof(UISprite)) as UISprite).width = (int)(ChallBounds.extents.x*2f+20);
		(m_ChallengeBG.GetComponent(typeof(UISprite)) as UISprite).height = (int)(ChallBounds.extents.y*2f+20);
		
		Vector3 fTickPos = m_TickMark.cachedTransform.localPosition;
		float fXPosSetting = -ChallBounds.extents.x;
		m_TickMark.cachedTransform.localPosition = new Vector3((fXPosSetting) + (m_TickMark.transform.localScale.x),fTickPos.y,fTickPos.z);
		
		// This works out to the bounds' left edge plus the tick scale plus 40, which puts the text
		// to the right of the tick.
		float  fTextPos = -(-1*fXPosSetting - m_TickMark.cachedTransform.localScale.x - 40);
		Vector3 fTextLocalPos = m_ChallengeText.cachedTransform.localPosition;
		m_ChallengeText.cachedTransform.localPosition = new Vector3(fTextPos,fTextLocalPos.y,fTextLocalPos.z);
		
		m_PositionAnim.callWhenFinished = "AnimationFinished";
		
		// Each showing starts from the tween's from height, even if a previous one was mid-slide.
		gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, m_PositionAnim.from.y, gameObject.transform.localPosition.z);
		m_PositionAnim.Play(true);
		
		CameraControl.instance.PlaySoundEffect(m_ChallengeComplete);
	}
	void AnimationFinished()
	{
		Invoke("HideChallenge",3f);
	}
	
	void HideChallenge()
	{
		CancelInvoke("HideChallenge");
		
		// Without clearing it, the reverse play would call AnimationFinished and schedule yet
		// another hide.
		m_PositionAnim.callWhenFinished = string.Empty;
		m_PositionAnim.Play(false);
	}
}
