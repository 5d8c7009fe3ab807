/*
 * A reusable popup that shows a message with an OK button, an optional Cancel button and an
 * optional gem or coin icon, depending on PopUpType. Button taps are forwarded by method name to
 * m_ListenerObject, with the message text as the argument.
 */
using System;
using UnityEngine;

public class PopUp : MonoBehaviour {
	
	public GameObject m_OkButton;
	public GameObject m_CancelButton;
	public UILabel m_Message;
	public UILabel m_ButtonText;
	public UISprite m_ButtonIcon;
	string m_sMessage;
	
	public GameObject m_ListenerObject;
	
	public string m_sCancelFunctionName;
	public string m_sOkFunctionName;
	
	private PopUpType m_CurrentPopupType;

	/// <summary>
	/// Setting the type refreshes the buttons at once; Show writes the field directly and then
	/// refreshes.
	/// </summary>
	public PopUpType CurrentPopupType 
	{
		get 
		{
			return m_CurrentPopupType;
		}
		set{
			m_CurrentPopupType=value;
			UpdateButtons();
		}	 
	}
	
	public bool m_IsCharacterPurchase; 
	
	
	
	// Use this for initialization
	void Start () {
		UIEventListener.Get(m_CancelButton).onClick += OnCancelCliked;
		UIEventListener.Get(m_OkButton).onClick 	+= OKClicked;
		
		m_IsCharacterPurchase = false;
		
	}
	
	
	public void Show(string message,PopUpType type, string buttonText = null)
	{

		m_CurrentPopupType = type;
		
		m_sMessage = message;

		m_Message.text = m_sMessage;
		
		m_ButtonText.gameObject.SetActive(true);
		m_ButtonIcon.gameObject.SetActive(false);
		
		
		// A null or empty button text falls back to "Ok".
		if(!String.IsNullOrEmpty(buttonText))
		{
			m_ButtonText.text = buttonText;
		} 
		else 
		{
			m_ButtonText.text = "Ok";
		}
		
		UpdateButtons();
		
		this.gameObject.SetActive(true);
	}
	
	private void UpdateButtons()
	{
		// StandardPopup leaves the icon as Show set it, which is hidden. MessagePopup hides both
		// the Cancel button and the icon.
		if(m_CurrentPopupType == PopUpType.StandardPopup)
		{
			m_CancelButton.SetActive(true);
		}

		else if(m_CurrentPopupType == PopUpType.GemsPurchasePopup)
		{
			m_CancelButton.SetActive(true);
			m_ButtonIcon.gameObject.SetActive(true);
			m_ButtonIcon.spriteName = "hud_gem_icon";
		}
		
		else if(m_CurrentPopupType == PopUpType.CoinsPurchasePopup)
		{
			m_CancelButton.SetActive(true);
			m_ButtonIcon.gameObject.SetActive(true);
			m_ButtonIcon.spriteName = "hud_coin";
		}
		else if(m_CurrentPopupType == PopUpType.MessagePopup)
		{
			m_CancelButton.SetActive(false);
			m_ButtonIcon.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// With no cancel method name, the popup closes itself. Otherwise the listener handles the tap,
	/// and the popup stays open.
	/// </summary>
	private void OnCancelCliked(GameObject go)
	{
		if(String.IsNullOrEmpty(m_sCancelFunctionName))
		{
			Close();
		}
		else 
		{
			m_ListenerObject.SendMessage(m_sCancelFunctionName,m_sMessage, SendMessageOptions.DontRequireReceiver );
		}
		
	}
	
	private void OKClicked(GameObject go)
	{	
		// A listener without the named method is ignored because of DontRequireReceiver.
		m_ListenerObject.SendMessage(m_sOkFunctionName,m_sMessage, SendMessageOptions.DontRequireReceiver );
	}
	
	
	public void Close()
	{
		// Resetting through the property re-shows the Cancel button for the next use.
		CurrentPopupType = PopUpType.StandardPopup;
		
		this.gameObject.SetActive(false);
	}
	
}
