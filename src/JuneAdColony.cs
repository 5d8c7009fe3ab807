using UnityEngine;

public class JuneAdColony
{
		static string AD_COLONY_APP_ID = "YOUR_ADCOLONY_APP_ID";
		static string AD_COLONY_VC4V_ADZONE_ID = "YOUR_ADCOLONY_V4VC_ZONE_ID";

		static JuneAdColony _JuneAdColony;

		private System.Action<bool> _OnAdColonyCallback;

		private int currency = 0;
	
		/// <summary>
		/// Created on the first call and reused afterwards; the shown code never clears it.
		/// </summary>
		public static JuneAdColony getInstance ()
		{
				if (_JuneAdColony == null) {
						_JuneAdColony = new JuneAdColony ();
				}
				return _JuneAdColony;
		}

		public void Initialize ()
		{
				AdColony.OnVideoFinished = OnVideoFinished;
				AdColony.OnV4VCResult = OnV4VCResult;

				// Configure AdColony, identifying the current app version, Google Play Store
				// as the store, and providing both our AdColony app ID and our V4VC zone
				// ID for reward advertisements.
				AdColony.Configure ("version:1.0,store:google", // Arbitrary app version and the store ID
				                    AD_COLONY_APP_ID, // AdColony app ID
				                    new string[] { AD_COLONY_VC4V_ADZONE_ID }); // Zone IDs
		}

		public void PlayV4VCAd (bool prePopup, bool postPopup, System.Action<bool> callback)
		{
				// Only one callback is held. A later call replaces it, and when no ad is available
				// it is stored but never invoked.
				_OnAdColonyCallback = callback;
		
				string zone = AD_COLONY_VC4V_ADZONE_ID;

				if (AdColony.IsV4VCAvailable (zone)) {
						Debug.Log ("Play AdColony V4VC Ad");
						if (prePopup) {
								// prePopup picks OfferV4VC over ShowV4VC; postPopup is passed to
								// either one.
								AdColony.OfferV4VC (postPopup, zone);
						} else {
								AdColony.ShowV4VC (postPopup, zone);		
						}
				} else {
						Debug.Log ("V4VC Ad Not Available");
				}
		}

		void OnVideoFinished (bool ad_was_shown)
		{
				Debug.Log ("On Video Finished");
		}

		// Called when V4VC is completed or failed.
		void OnV4VCResult (bool success, string name, int amount)
		{
				if (success) {
						Debug.Log ("V4VC SUCCESS: name = " + name + ", amount = " + amount);
						_OnAdColonyCallback (true);
				} else {
						Debug.Log ("V4VC FAILED!");
						_OnAdColonyCallback (false);
				}
		}
		
		public static bool CheckAdFrequency ()
		{
				Debug.Log ("AdFrequency" + Settings.AdFrequency + " match count " + Settings.RaceCount);
				// A zero in either setting means no ad, and this test also keeps the modulo below
				// from dividing by zero.
				if (Settings.AdFrequency == 0 || Settings.RaceCount == 0) {
						return false;
				} else if (Settings.RaceCount % Settings.AdFrequency == 0) {
						Settings.RaceCount = 0;
						return true;
				} else {
						return false;
				}
		}

		public bool IsVC4VVideoAvailable ()
		{
				string zone = AD_COLONY_VC4V_ADZONE_ID;
				bool available = AdColony.IsV4VCAvailable (zone);
				Debug.Log (" IsVideoAvailable: " + available + "status for zone = " + AdColony.StatusForZone (zone));
				return available;
		}
    
}
