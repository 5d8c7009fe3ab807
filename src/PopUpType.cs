using UnityEngine;
//Enum for types of Popups.
public enum PopUpType
{
	/// <summary>
	/// StandardPopup is zero, the default for any unset popup type.
	/// </summary>
	StandardPopup,
	GemsPurchasePopup,
	CoinsPurchasePopup,
	MessagePopup
}
