/*
 * Loads and shows one Google Mobile Ads interstitial at a time, then runs a caller-supplied action
 * when the ad closes or fails to load. Start makes the first request. ShowInterstitial stores the
 * action, then either shows the ad if it has loaded or starts a new request. Each request adds
 * targeting extras from AdHandler.listApps for apps that GameManager reports as not installed. All
 * the event handlers share the stored callback field, and it is never cleared, so once it is set,
 * every later successful load shows its ad straight away.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class DFPAdHandler : MonoBehaviour {
	/// <summary>
	/// Both Awake and Start assign this, so the last instance to wake up is the one Instance points
	/// to.
	/// </summary>
	public static DFPAdHandler Instance;

	// That's the adUnitId for the "Interstitial" option
	public const string AD_UNIT_ID_PHONE = "/NETWORK_CODE/TinyRun_Seasons_Android_Interstitial";

	private InterstitialAd interstitial;
	/// <summary>
	/// Stays null until ShowInterstitial is called. While it is null, the loaded handler does not
	/// show the ad.
	/// </summary>
	System.Action callback;

	void Awake()
	{
		Instance = this;
	}

	void Start () {
		Instance = this;
		RequestInterstitial (AD_UNIT_ID_PHONE);
	}

	/// <summary>
	/// Public overload that always requests the phone ad unit.
	/// </summary>
	public void RequestInterstitial()
	{
		RequestInterstitial (AD_UNIT_ID_PHONE);
	}

	// That's the method responsible for creating listening events, like: ad showed? , ad failed? and so on...
	private void RequestInterstitial(string adUnitId)
	{
		// Every call builds a new InterstitialAd and attaches the handlers to it, destroying the
		// previous one in the field.
		Util.Log ("[DFPAdHandler] RequestInterstitial  " + adUnitId);
		if (interstitial != null)
			interstitial.Destroy();
		// Create an interstitial.
			interstitial = new InterstitialAd (adUnitId);

		// Register for ad events.
		interstitial.AdLoaded += HandleInterstitialLoaded;
		interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
		interstitial.AdOpened += HandleInterstitialOpened;
		interstitial.AdClosing += HandleInterstitialClosing;
		interstitial.AdClosed += HandleInterstitialClosed;
		interstitial.AdLeftApplication += HandleInterstitialLeftApplication;

       
		// Load an interstitial ad.
		interstitial.LoadAd(createAdRequest());


		Util.Log (string.Format ("Fetching {0}", adUnitId));
	}

	private AdRequest createAdRequest()
	{
		Util.Log ("[DFPAdHandler] createAdRequest 0123456789ABCDEF0123456789ABCDEF");
		bool isTablet = CheckIfTab ();
		Util.Log ("IsTablet = " + isTablet);

		// Every request registers "SIMULATOR" as a test device before any app extras are added.
		AdRequest.Builder builder = new AdRequest.Builder().AddTestDevice("SIMULATOR");

		Util.Log ("AdHandler.listApps.Count : "+AdHandler.listApps.Count);

		// Each entry must have "code", "name", "package" and "urlscheme" keys, because the logging
		// below indexes all four.
		foreach (IDictionary<string, object>  item in AdHandler.listApps) 
		{
			Util.Log(item["code"]);
			Util.Log(item["name"]);
			Util.Log(item["package"]);
			Util.Log(item["urlscheme"]);

			// Adding to string.Empty converts the stored object to a string. For example, an entry
			// with code "X1" whose package is not installed adds the extra X1 = "0". Installed
			// apps add nothing.
			if(!GameManager.Instance.IsAppInstalled(string.Empty + item["package"]))
			{
				builder.AddExtra(string.Empty + item["code"],"0");
				//Not installed
				Util.Log(" ADDED to AddExtra : "+item["name"]);
				Util.Log(" ADDED to AddExtra APP_CODE : "+item["code"]);
				Util.Log(" ADDED to AddExtra APP_NOT_INSTALL : "+ "0");

			}
		}

		
		Util.Log ("RequestBuilder : " + builder);
		return builder.Build ();
	}

	// Call this method whenever you need to show the start interstisial
	public void ShowInterstitial(System.Action action)
	{
		callback = action;
		Util.Log ("[DFPAdHandler] ShowStartInterstitial");
		// Requires Start to have run first, because interstitial is only assigned inside
		// RequestInterstitial.
		if ( interstitial.IsLoaded())
		{
			Util.Log ("[DFPAdHandler] ShowStartInterstitial: IsLoaded");
			interstitial.Show();
		}
		else
		{
			// If this new load fails, the stored callback runs from the failure handler; if it
			// succeeds, the loaded handler shows the ad.
			RequestInterstitial();
			Util.Log ("[DFPAdHandler] ShowStartInterstitial: NotLoaded");
		}
	}

	/// <summary>
	/// Reads an Android boolean resource named "isTablet" from the app's own package. The result is
	/// false on any other platform, or when any Java call throws, such as when the resource is
	/// missing. createAdRequest only logs the result.
	/// </summary>
	private bool CheckIfTab()
	{
		bool isTablet = false;
		try
		{
			if( Application.platform == RuntimePlatform.Android)
			{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				if (jc != null)
				{
					using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						if (jo != null)
						{
							using (AndroidJavaObject resources = jo.Call<AndroidJavaObject>("getResources"))
							{
								string pkg = jo.Call<string>("getPackageName");
								int keyIdIstabled = resources.Call<int> ("getIdentifier", "isTablet", "bool", pkg);
								
								isTablet = resources.Call<bool> ("getBoolean", keyIdIstabled);
								Util.Log("keyId " + keyIdIstabled);
								Util.Log("isTablet " + isTablet);
					}
						}
					}
				}
			}
			}
		} catch (System.Exception e)  {
			isTablet = false;
			Util.Log ("[DFPHandler] CheckIfTab ERROR: " + e.Message);
		}
		return isTablet;
	}
	// Handle ad events
	public void HandleInterstitialLoaded(object sender, System.EventArgs args)
	{
		Util.Log ("HandleInterstitialLoaded event received.");
		// The ad appears as soon as it finishes loading, but only after a callback has been
		// stored.
		if (callback != null)
			interstitial.Show();
	}
	
	// Handle ad events
	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Util.Log ("[DFPAdHandler] HandleInterstitialFailedToLoad: Failed: " + args.Message);
		// Destroys the failed ad, then runs the callback so the caller can carry on without
		// waiting for an ad.
		if (interstitial != null) {
		interstitial.Destroy();
		}
			
		if (callback != null)
			callback.Invoke();
	}
	
	// Handle ad events
	public void HandleInterstitialOpened(object sender, System.EventArgs args)
	{
		Util.Log ("[DFPAdHandler] HandleInterstitialOpened event received");
	}
	
	// Handle ad events
	void HandleInterstitialClosing(object sender, System.EventArgs args)
	{
			Util.Log ("HandleInterstitialClosing event received");
	}
	
	// Handle ad events
	public void HandleInterstitialClosed(object sender, System.EventArgs args)
	{
		Util.Log ("HandleInterstitialClosed event received");
		// Frees the closed ad before handing control back through the callback. No new ad is
		// requested here.
		if (interstitial != null) {
			interstitial.Destroy();
		}
		if (callback != null)
			callback.Invoke();
	}
	
	// Handle ad events
	public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
	{
		Util.Log ("HandleInterstitialLeftApplication event received");
	}


	/// <summary>
	/// On Android only, passes the tracking id and the current activity to
	/// DoubleClickConversionReporter.reportWithConversionId. Any Java exception is caught and
	/// logged, and the call is skipped on every other platform.
	/// </summary>
	private void TrackConversionId(string trackingId)
	{
		//TRY TO SEND THROUGH DFP
		if (Application.platform == RuntimePlatform.Android) {
		try {
				using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
						if (jc != null) {
										using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
												if (jo != null) {
								
								using (AndroidJavaClass conversionReporterClass = new AndroidJavaClass("com.google.ads.conversiontracking.DoubleClickConversionReporter"))
														if (conversionReporterClass != null) {
														conversionReporterClass.CallStatic ("reportWithConversionId", jo, 
														trackingId, null, null, false);
														Util.Log ("[GoogleMobileAds] CheckIfAndroidAppIsInstalled, reportWithConversionId: " + trackingId);
															}
														}
											}
								}
				}
			} catch (System.Exception e)  {
						Util.Log ("[GoogleMobileAds] CheckIfAndroidAppIsInstalled: " + e.Message);
			} // try - catch
		} // if android
	}
}
