/*
 * Drives a rate-the-app popup. Awake publishes the component as the static Instance, which
 * OnDestroy clears. Start wires the OK and Close buttons and logs that the popup was shown. OK
 * marks the app as rated and calls ShowRateUs, which hides the popup, opens the store page and
 * logs the tap. Close only hides the popup and logs it.
 */
using UnityEngine;

public class RateMeManager : MonoBehaviour
{
	public static RateMeManager Instance;
	
	public GameObject m_OkButton;
	
	public GameObject m_CloseButton;
	
	public static string AppUrl
	{
		get
		{
			return "https://play.google.com/store/apps/details?id=YOUR_APP_ID&hl=en";
		}
	}
	
	private void Awake()
	{
		RateMeManager.Instance = this;
	}
	
	private void Start()
	{
		Util.Log("[RateMeManager] - Start");
		UIEventListener.Get(this.m_OkButton).onClick += new UIEventListener.VoidDelegate(this.OkButtonClick);
		UIEventListener.Get(this.m_CloseButton).onClick += new UIEventListener.VoidDelegate(this.CloseButtonClick);
		GameEvents.LogEvent("Rateus-Popup-Shown");
		GAEvents.LogEvent(GAEvents.GAEventType.Navigation, "Rateus-Popup-Shown");
	}
	
	private void OnDestroy()
	{
		RateMeManager.Instance = null;
	}
	
	private void OkButtonClick(GameObject go)
	{
		Util.Log("[RateMeManager] Ok button clicked");
		Settings.IsRated = true;
		RateMeManager.ShowRateUs();
	}
	
	private void CloseButtonClick(GameObject go)
	{
		Util.Log("[RateMeManager] Close button clicked");
		if (null != RateMeManager.Instance)
		{
			RateMeManager.Instance.gameObject.SetActive(false);
		}
		GameEvents.LogEvent("Rateus-Popup-Closed");
		GAEvents.LogEvent(GAEvents.GAEventType.Navigation, "Rateus-Popup-Closed");
	}
	
	public static void ShowRateUs()
	{
		Util.Log("[RateMeManager] Showing RateUs Popup");
		// ShowRateUs is static, so it can run with no popup present; this check lets it still open
		// the page.
		if (null != RateMeManager.Instance)
		{
			RateMeManager.Instance.gameObject.SetActive(false);
		}
		Application.OpenURL(RateMeManager.AppUrl);
		GameEvents.LogEvent("Rateus-Button-Tap");
		GAEvents.LogEvent(GAEvents.GAEventType.Navigation, "Rateus-Button-Tap");
	}
}
