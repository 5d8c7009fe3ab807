/*
 * A popup that offers a character unlock in return for inviting Facebook friends. Start shows
 * either the login button or the invite button, depending on the Facebook login state. ShowOffer
 * fills in the character from OfferManager. Both the invite and login taps show a loader and
 * disable the close button's collider until their callback restores them. A successful offer
 * pushes the character store scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.mirelix.snf;

public class OfferPopupScript : MonoBehaviour {
	
	public UISprite m_CharacterSprite;
	public UILabel m_CharacterName;
	public UILabel m_CharacterStatus;
	public UILabel m_Message;
	public GameObject m_InviteFriendsButton;
	public GameObject m_FacebookLoginButton;
	public GameObject m_CloseButton;
	public GameObject m_Loader;
	// Use this for initialization
	void Start () {
		
		UIEventListener.Get(m_CloseButton).onClick += CloseButtonOnTap;
		UIEventListener.Get(m_InviteFriendsButton).onClick += InviteFriendsOnTap;
		UIEventListener.Get(m_FacebookLoginButton).onClick += FacebookLoginOnTap;
		
		if(GameManager.Instance.Facebook.IsLoggedIn )
		{
			m_FacebookLoginButton.SetActive(false);
			m_InviteFriendsButton.SetActive(true);
		}
		else
		{
			m_FacebookLoginButton.SetActive(true);
			m_InviteFriendsButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Reads the offered character from OfferManager, so that must be set before this is called.
	/// </summary>
	public void ShowOffer()
	{
		m_CharacterSprite.spriteName = OfferManager.CharacterToOffer.CharacterAtlas;
		m_CharacterSprite.MakePixelPerfect();
		Vector3 temp = m_CharacterSprite.transform.localScale;
		// MakePixelPerfect sizes the sprite to its native pixels, and this shrinks it to 80%, e.g.
		// 100x120 becomes 80x96.
		temp.x = temp.x * 0.8f;
		temp.y = temp.y * 0.8f;
		m_CharacterSprite.transform.localScale = temp;
		m_CharacterName.text = OfferManager.CharacterNameToOffer;
	}
	
	
	void CloseButtonOnTap(GameObject go)
	{
		this.gameObject.SetActive(false);
		DestroyObject(this.gameObject);
	}
	
	
	void InviteFriendsOnTap(GameObject go)
	{
		m_Loader.active = true;
		// With the collider off, the popup cannot be closed while the request is pending.
		m_CloseButton.GetComponent<BoxCollider>().enabled = false;
		
		// The displayed name label is the character identifier passed to OfferManager.
		OfferManager.ConsumeOffer(m_CharacterName.text,OfferCallback);
		
		GameEvents.LogEvent("Offer-Invite-Button-Tap");
        
        GAEvents.LogEvent(GAEvents.GAEventType.Navigation, "Offer-Invite-Button-Tap");
		
	}
	
	void FacebookLoginOnTap(GameObject go)
	{
		m_Loader.active = true;
		m_CloseButton.GetComponent<BoxCollider>().enabled = false;
		
		GameManager.Instance.Facebook.Login(FacebookOnLogin);
		
		GameEvents.LogEvent("Offer-FB-Button-Tap");
        
        GAEvents.LogEvent(GAEvents.GAEventType.Navigation, "Offer-FB-Button-Tap");
	}
	
	/// <summary>
	/// Restores the close button and hides the loader first, whatever the status. Statuses other
	/// than Success, AlreadyExists and Failed change no buttons.
	/// </summary>
	private void FacebookOnLogin(FacebookAuthStatus status,IDictionary<string,object> profile)
	{
		
		m_CloseButton.GetComponent<BoxCollider>().enabled = true;
		m_Loader.active = false;
		
		if(status == FacebookAuthStatus.Success || status == FacebookAuthStatus.AlreadyExists)
		{
			m_FacebookLoginButton.gameObject.SetActive(false);
			m_InviteFriendsButton.SetActive(true);
			Dictionary<string,string> accountSetUpEventParam = new Dictionary<string, string>();
			accountSetUpEventParam.Add("VIA","Offer");
			GameEvents.LogEvent("FBLogin-Connect",accountSetUpEventParam);
            
            GAEvents.LogEvent(GAEvents.GAEventType.Social, "FBLogin-Connect", accountSetUpEventParam);
		}
		else if(status == FacebookAuthStatus.Failed)
		{
			m_FacebookLoginButton.gameObject.SetActive(true);
			m_InviteFriendsButton.SetActive(false);
			Dictionary<string,string> accountSetUpEventParam = new Dictionary<string, string>();
			accountSetUpEventParam.Add("VIA","Offer");
			GameEvents.LogEvent("FBLogin-Cancel",accountSetUpEventParam);
            
            GAEvents.LogEvent(GAEvents.GAEventType.Social, "FBLogin-Cancel", accountSetUpEventParam);
		}
	}
	
	void OfferCallback(bool status)
	{
		m_Loader.active = false;
		m_CloseButton.GetComponent<BoxCollider>().enabled = true;
		if(status)
		{
			m_InviteFriendsButton.SetActive(false);
			m_CharacterStatus.text = "Unlocked";

			GameEvents.LogEvent("Offer-Invite-Success");
            GAEvents.LogEvent(GAEvents.GAEventType.Navigation, "Offer-Invite-Success");
			
			// The keys are removed before being added so that earlier values are replaced. The
			// store scene then knows it was opened from the offer and which character to show.
			SceneManager.SceneAttributes.Remove("viaScene");
			SceneManager.SceneAttributes.Remove("characterName");
			SceneManager.SceneAttributes.Add("viaScene", "Offer");
			SceneManager.SceneAttributes.Add("characterName", OfferManager.CharacterToOffer.CharacterAtlas);
			SceneManager.PushScene("StoreMyCharactersScene", false);
		}
		else
		{
			// The invite button stays available so the player can try again.
			m_InviteFriendsButton.SetActive(true);
			m_Message.text = "Invite at least 3 or more friends to avail this offer";
			
			GameEvents.LogEvent("Offer-Invite-Fail");
            GAEvents.LogEvent(GAEvents.GAEventType.Navigation, "Offer-Invite-Fail");
		}
		
	}
	
	
}
