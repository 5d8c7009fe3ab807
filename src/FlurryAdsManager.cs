/*
 * Wraps Flurry's Android ad calls for one ad space and placement. Init subscribes to the
 * availability events, which set isAdAvailable.
 */
using UnityEngine;

public class FlurryAdsManager : IAdManager {


	public bool isAdAvailable;
	public string AdSpace = "Tiny Run iOS";
	public FlurryAdPlacement AdSize = FlurryAdPlacement.FullScreen;
	
	public bool IsAdAvailable{
		get {
			// The check reports its answer later, through the availability events, so this read
			// returns the result of an earlier check.
			FlurryAndroid.checkIfAdIsAvailable(AdSpace,AdSize,10000);
			return isAdAvailable;
		
		}
	}

	public void Init()
	{
		FlurryAndroidManager.adAvailableForSpaceEvent += adAvailableForSpaceEvent;	
		FlurryAndroidManager.adNotAvailableForSpaceEvent += adNotAvailableForSpaceEvent;
	}

	public void Fetch()
	{
		
		FlurryAndroid.fetchAdsForSpace(AdSpace, AdSize );
	}

	public void Show()
	{
		
		FlurryAndroid.displayAd(AdSpace, AdSize, 10000);	
	}

	
	public void Hide()
	{
		FlurryAndroid.removeAd(AdSpace);	
	}

	void adAvailableForSpaceEvent(string adSpace)
	{
		// Ignores events for any other ad space.
		if (adSpace == AdSpace)
			isAdAvailable = true;
	}


	void adNotAvailableForSpaceEvent(string adSpace)
	{
		if (adSpace == AdSpace)
			isAdAvailable = false;
	}
}
