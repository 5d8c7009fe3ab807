/*
 * Lays out a player badge with the character sprite and name on a stretched background. Unless
 * SetPlayerWidgetInfo ran first, the name and character come from PlayerProfile.
 * SetPlayerWidgetInfo then runs Start again to redo the layout.
 */
using UnityEngine;

public class PlayerInfoWidget : MonoBehaviour
{
	public UILabel m_PlayerName;
	public UISprite m_PlayerCharacter;
	public UISprite m_NetworkBg;
	// Set once SetPlayerWidgetInfo has given a name and character, which the profile's then leave alone.
	private bool m_bInfoGiven = false;
	
	void Start ()
	{
		if(GameObject.Find("GameManager") != null)
		{
			
			if(!m_bInfoGiven)
			{
				m_PlayerName.text = PlayerProfile.PlayerName;
				m_PlayerCharacter.spriteName = PlayerProfile.CurrentCharacterName;
			}
			
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
			Vector3 temp = m_NetworkBg.cachedTransform.localScale;
			
			// Example: a bounds half-width of 100 gives a background width of 240 and puts the
			// character at x = -100. With a character scale.x of 50, the name goes to -(100 - 50 -
			// 10) = -40.
			m_NetworkBg.transform.localScale = new Vector3(bounds.extents.x*2 + 40,temp.y,temp.z);
			
			Vector3 tb = m_PlayerCharacter.cachedTransform.localPosition;
			float xC = (-1 * (bounds.extents.x));
			
			m_PlayerCharacter.cachedTransform.localPosition =  new Vector3(xC,tb.y,tb.z);
			
			
			float x = -(-1f*xC - m_PlayerCharacter.cachedTransform.localScale.x  -10);
			Vector3 temp1 = m_PlayerName.cachedTransform.localPosition;
			m_PlayerName.cachedTransform.localPosition = new Vector3(x,temp1.y,temp1.z);
			
		}
	}
	
	public void SetPlayerWidgetInfo(string playerName, string characterName)
	{
		m_bInfoGiven = true;
		// An empty string keeps the current text or sprite.
		if(playerName != string.Empty)
		{
			m_PlayerName.text = playerName;
		}
		
		if(characterName != string.Empty)
		{
			m_PlayerCharacter.spriteName = characterName;
		}
		Start();
		
	}
}
