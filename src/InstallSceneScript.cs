/*
 * Shows an install prompt whose background, text and button follow the theme set by
 * Constants.GetIntData. It then animates the message labels for the ad type picked in the previous
 * scene. The install handler opens the Android store link, sets two Settings values, logs the
 * theme and closes the ad. The close handler only logs and closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class InstallSceneScript : MonoBehaviour {

	public GameObject InstallButton;
	public GameObject FutureInstallButton;
	public GameObject FutureText;
	public GameObject NormalText;
	public GameObject CloseButton;
	public GameObject WhiteBG;
	public UITexture GameBG;
	public List<GameObject> portalMessageArray;
	public List<GameObject> rocketMessageArray;
	public List<GameObject> punchBoxMessageArray;
	public GameObject MessagePanel;
	
	void Start () {
		
		GameEvents.LogEvent("NJDashInstallShown");
		InstallButton.SetActive(false);
		FutureInstallButton.SetActive(false);
		FutureText.SetActive(false);
		NormalText.SetActive(false);
		
		// Theme 2 alone uses the futuristic text and button; values outside 1 to 3 leave both
		// buttons hidden.
		switch (NJDashAd.Constants.themeSelected) 
		{
			case 1:
				GameBG.mainTexture = Resources.Load("CloseUpBG") as Texture;
				NormalText.SetActive(true);
				InstallButton.SetActive(true);
				break;
			case 2:
				GameBG.mainTexture = Resources.Load("FuturisticBG") as Texture;
				FutureText.SetActive(true);
				FutureInstallButton.SetActive(true);
				break;
			case 3:
				GameBG.mainTexture = Resources.Load("GreyBG") as Texture;
				NormalText.SetActive(true);
				InstallButton.SetActive(true);
				break;
		}
		
		StartLabelAnimation();
	}
	
	public void StartLabelAnimation ()
	{
		// Tweens appended to one chain run in sequence: three messages, each scaling to 0.8 over
		// 0.2 seconds, take 0.6 seconds in all.
		GoTweenChain chain = new GoTweenChain ();
		// If adType matches none of the three cases, this list stays empty and the chain has
		// nothing to play.
		List<GameObject> mArray = new List<GameObject>();
		
		if(NJDashAd.Constants.adType == NJDashAd.Constants.AdType.PortalAd)
		{
			mArray = portalMessageArray;
		}
		else if(NJDashAd.Constants.adType == NJDashAd.Constants.AdType.RocketAd)
		{
			mArray = rocketMessageArray;
		}
		else if(NJDashAd.Constants.adType == NJDashAd.Constants.AdType.ShurikenAd)
		{
			mArray = punchBoxMessageArray;
		}
		
		for (int i = 0; i < mArray.Count; i++) 
		{
			GameObject mObject = mArray[i];
			GoTweenConfig config = new GoTweenConfig().scale ( 0.8f ); 
			config.easeType = GoEaseType.BounceInOut;
			GoTween tween = new GoTween ( mObject.transform, 0.2f, config ); 
			chain.append ( tween );
		}
		
		chain.play();
		chain.autoRemoveOnComplete = true;
	}
	
	public void HideBg ()
	{
		MessagePanel.SetActive(false);
		// Enabling the NGUI TweenAlpha component lets it run its tween on WhiteBG.
		WhiteBG.GetComponent<TweenAlpha>().enabled = true;
	}
	
	public void InstallButtonTapped ()
	{
		Application.OpenURL(NJDashAd.Constants.ANDROID_URL);
		
		Settings.IsTappedOnInstallButtonOfNJDash = true;
		Settings.fTappedOnInstallButtonTimerOfNJDash =30f ;
		int themeSelected = NJDashAd.Constants.themeSelected;
		
		// Themes outside 1 to 3 are reported as "closeup".
		string theme = "closeup";
		switch(themeSelected)
		{
			case 1:
				theme = "closeup";
				break;
				case 2:
				theme = "futuristic";
				break;
				case 3:
				theme = "grey";
				break;
		}
		
		string eventName = "NJDashInstallNow";
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("THEME", theme);
		GameEvents.LogEvent(eventName, eventParams);
		
		AdManagerScript.CloseAd();
	}
	
	public void CloseButtonTapped ()
	{
		GameEvents.LogEvent("NJDashInstallNotNow");
		AdManagerScript.CloseAd();
	}
}
