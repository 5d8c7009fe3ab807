/*
 * Holds static state shared by the ad scenes: the current theme, the chosen ad type, the store
 * links, and a theme rotation kept in PlayerPrefs.
 */
using UnityEngine;

namespace NJDashAd
{
	public class Constants {
		
		public static int themeSelected = 1;
		
		public static string ITUNES_URL = "https://store.example/ios/app/sample-game";
		public static string ANDROID_URL = "https://store.example/android/app/sample-game";
		public static string AMAZON_URL = "https://store.example/amazon/app/sample-other-game";
		public static string BUTTON_TAP_SOUND = "press_enter";
		
		public enum AdType
		{
			PortalAd,
			RocketAd,
			ShurikenAd
		}
		
		/// <summary>
		/// Stays RocketAd until a weapon button sets it.
		/// </summary>
		public static AdType adType = AdType.RocketAd;
		
		public enum ElementType
		{
			Fire = 0,
			Plant = 1,
			Earth = 2,
			Metal = 3,
			Cold = 4,
			Lightning = 5,
			Air = 6,
			Water = 7,
			Null = 8
		}
		
		public enum DragonType
		{
			FireDragon,
			IceDragon,
			BrassDragon,
			ForgeDragon,
			PoisonDragon,
			CopperDragon
		}
		
		public static int GetIntData(string key)
		{
			int intValue = PlayerPrefs.GetInt (key);

			// PlayerPrefs returns 0 for a missing key, so the first run starts at theme 1.
			if(intValue == 0)
			{
				intValue =1;
			}
			
			themeSelected = intValue;
			
			// Saves the next theme in a 1 to 3 cycle: stored 3 returns 3 and saves 1, and stored 2
			// returns 2 and saves 3.
			if(intValue>=3)
			{
				SaveIntData(key, 1);
			}
			else
			{
				SaveIntData(key, intValue+1);
			}

			return intValue;
		}
		
		public static void SaveIntData(string key, int value)
		{
			PlayerPrefs.SetInt (key, value);
		}
	}
}
