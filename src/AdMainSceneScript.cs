/*
 * Runs an ad scene with three weapon buttons and a close button. Start takes the next theme from
 * Constants.GetIntData, then shows the matching panel and background and keeps a theme name. Each
 * weapon handler logs an event tagged with that name, plays the tap sound, stores its ad type in
 * Constants.adType for the next scene, and loads that scene asynchronously.
 */
using UnityEngine;
using System.Collections.Generic;
using NJDashAd;

public class AdMainSceneScript : MonoBehaviour {
	public GameObject Theme1Panel;
	public GameObject Theme2Panel;
	public GameObject Theme3Panel;
	public AudioClip ButtonTap;
	public UITexture GameBG;
	
	int themeSelection;
	/// <summary>
	/// Theme label sent with every event; it stays "closeup" when themeSelection matches no case.
	/// </summary>
	string theme = "closeup";
	
	void Start ()
	{
		// Each call also saves the next value, so reloading the scene moves through themes 1, 2, 3
		// and then back to 1.
		themeSelection = Constants.GetIntData("Theme");
		
		// All panels start hidden so only the matching case turns one on; a value outside 1 to 3
		// leaves none visible.
		Theme1Panel.SetActive(false);
		Theme2Panel.SetActive(false);
		Theme3Panel.SetActive(false);
		
		switch(themeSelection)
		{
			case 1:
				GameBG.mainTexture = Resources.Load("CloseUpBG") as Texture;
				theme = "closeup";
				Theme1Panel.SetActive(true);
				break;
			case 2:
				GameBG.mainTexture = Resources.Load("FuturisticBG") as Texture;
				theme = "futuristic";
				Theme2Panel.SetActive(true);
				break;
			case 3:
				GameBG.mainTexture = Resources.Load("GreyBG") as Texture;
				theme = "grey";
				Theme3Panel.SetActive(true);
				break;
		}
	}
	
	public void ShurikenButtonTapped()
	{
		string eventName = "NJDashShurikenWeaponTap";
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("THEME", theme);
		GameEvents.LogEvent(eventName, eventParams);
		
		AudioSource.PlayClipAtPoint(ButtonTap, Camera.main.transform.position);
		// InstallSceneScript reads this later to choose which message list to animate.
		Constants.adType = Constants.AdType.ShurikenAd;
		Application.LoadLevelAsync("PunchBoxAdScene");
	}
	
	public void PortalButtonTapped()
	{
		string eventName = "NJDashPortalWeaponTap";
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("THEME", theme);
		GameEvents.LogEvent(eventName, eventParams);
		
		AudioSource.PlayClipAtPoint(ButtonTap, Camera.main.transform.position);
		Constants.adType = Constants.AdType.PortalAd;
		Application.LoadLevelAsync("PortalAdScene");
	}
	
	public void RocketButtonTapped()
	{
		string eventName = "NJDashRocketWeaponTap";
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("THEME", theme);
		GameEvents.LogEvent(eventName, eventParams);
		
		AudioSource.PlayClipAtPoint(ButtonTap, Camera.main.transform.position);
		Constants.adType = Constants.AdType.RocketAd;
		Application.LoadLevelAsync("RocketAdScene");
	}
	
	public void CloseButtonTapped()
	{
		string eventName = "NJDashNotNowTap";
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("THEME", theme);
		GameEvents.LogEvent(eventName, eventParams);
		
		AdManagerScript.CloseAd();
		AudioSource.PlayClipAtPoint(ButtonTap, Camera.main.transform.position);
		
	}
}
