/*
 * Keeps login and enabled state for a button and shows each change on its visuals. The login state
 * swaps the sprite. The enabled state switches the collider on or off and sets the image to 0.6
 * alpha when disabled.
 */
using UnityEngine;

public class FacebookLoginButton : MonoBehaviour
{
	public UISprite m_ButtonImage;
	public UILabel m_Message;
	
	private bool m_bIsLoggedIn;
	private bool m_bIsEnabled;
	
	void Start()
	{
	}
	
	public bool IsLoggedIn
	{
		get { return m_bIsLoggedIn; }
		set
		{
			m_bIsLoggedIn = value;
			m_ButtonImage.spriteName = m_bIsLoggedIn ? "fb_logout" : "fb_login";
		}
	}
	public bool IsEnabled
	{
		get { return m_bIsEnabled; }
		set
		{
			m_bIsEnabled = value;
			GetComponent<BoxCollider>().enabled = m_bIsEnabled;
			m_ButtonImage.alpha = m_bIsEnabled ? 1.0f : 0.6f;
		}
	}
	
	public void ShowMessage(string message)
	{
		m_Message.text = message;
	}
}
