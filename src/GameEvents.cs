/*
 * Builds analytics events from fixed names and short parameter codes, fills in game-state values,
 * and sends each event to FlurrySessionManager.instance. Events holds the event names; some are
 * format strings with {0}/{1} placeholders that are filled per call. EventParameters maps an event
 * name, or the unformatted format string, to the parameter codes that event should carry. Every
 * LogEvent overload looks that table up with the raw name or format, adds any listed code the
 * caller left out by reading game state in GetParameterValue, and then hands off to
 * ProviderLogEvent. ProviderLogEvent packs every pair into one "PP" string, because the provider
 * receives only that single parameter.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

/// <summary>
/// Static-only container; nothing here holds per-instance state, and the only shared state is the
/// EventParameters table.
/// </summary>
public class GameEvents
{
	/// <summary>
	/// Event names sent as-is; constants containing {0} or {1} are format strings for the format
	/// overloads of LogEvent, and EventParameters keys them in their unformatted form.
	/// </summary>
	public class Events
	{
		public const string AppFirstStart = "App-FirstStart";
		public const string HomeStart = "Home-Start";
		public const string HomeShop = "Home-Shop";
		public const string HomeSettings = "Home-Settings";
		public const string HomeFriends = "Home-Friends";		
		public const string EmailShareOnTap = "Email-Share-Tap";
		public const string FacebookShareOnTap = "Fb-Share-Tap";
		public const string SoundOn = "Set-SoundOn";
		public const string SoundOff = "Set-SoundOff";
		public const string SoundFxOn = "Set-SoundFxOn";
		public const string SoundFxOff = "Set-SoundFxOff";
		public const string ResetProgress = "Set-ResetProgress";
		public const string EmailSupport = "Set-EmailSupport";
		
		public const string MapPlayerTap = "Map-PlayerTap";
		/// <summary>
		/// Filled by the one-argument format overload: passing "3" sends "Map-Z3-FBLogin-Tap",
		/// while the lookup in EventParameters still uses this unformatted string.
		/// </summary>
		public const string MapFBLoginTapFormat = "Map-Z{0}-FBLogin-Tap";
		public const string MapAutoUnlockFormat = "Map-Z{0}-AutoUnlock"; // {0}: Zone #
		public const string MapFinishNowTapFormat = "Map-Z{0}-FinishNow-Tap"; // {0}: Zone #
		/// <summary>
		/// Has two placeholders, so it needs the two-argument overload: ("2", "5") gives
		/// "Z2-L5-GameCompleted". It has no EventParameters entry, so only the caller's own
		/// parameters are sent.
		/// </summary>
		public const string ZoneLevelGameCompletedFormat = "Z{0}-L{1}-GameCompleted";
		
		// Offer Wall Event
		public const string OfferButtonTap = "Offer-Button-Tap";
		public const string OfferInviteButtonTap = "Offer-Invite-Button-Tap";
		public const string OfferFacebookButtonTap = "Offer-FB-Button-Tap";
		public const string OfferInviteSuccess = "Offer-Invite-Success";
		public const string OfferInviteFail = "Offer-Invite-Fail";
		public const string RateusPopupShown = "Rateus-Popup-Shown";
		public const string RateusPopupClosed = "Rateus-Popup-Closed";
		public const string RateusButtonTap = "Rateus-Button-Tap";
		public const string MagnifyButtonTap = "Magnify-Button-Tap";
		public const string HelpButtonTap = "Help-Button-Tap";
		
		public const string MapEnergyRefillShown = "Map-Energy-Refill-Shown";
		public const string MapEnergyRefillAskFriendsTap = "Map-Energy-Refill-AskFriendsTap";
		public const string MapEnergyRefillAskFriendsSuccess = "Map-Energy-Refill-AskFriends-Success";
		public const string MapEnergyRefillAskFriendsCancel = "Map-Energy-Refill-AskFriends-Cancel";
		public const string GiftPSAccept = "Gift-PS-Accept";
		public const string GiftPSSend = "Gift-PS-Send";
		public const string EnergyLost = "Energy-Lost";
		
		public const string FBLogin = "Set-FBLogin";
		public const string FBLoginConnect = "FBLogin-Connect";
		public const string FBLoginCancel = "FBLogin-Cancel";
		
		public const string ShopStoreShown = "Shop-aStoreShown";
		public const string ShopAvatarStoreShown = "Shop-a1AvatarStoreShown";
		public const string ShopGemsStoreShown = "Shop-a2aGemsStoreShown";
		public const string ShopLevelTap = "Shop-b1-Level-Tap";
		/// <summary>
		/// Of these four shop formats, only Tap and Purchase have EventParameters entries; Cancel
		/// and Failure carry just what the caller supplies.
		/// </summary>
		public const string ShopCharacterTap_Format = "Shop-b2-{0}-aTap";
		public const string ShopCharacterPurchase_Format = "Shop-b2-{0}-bPurchase";
		public const string ShopCharacterCancel_Format = "Shop-b2-{0}-bCancel";
		public const string ShopCharacterFailure_Format = "Shop-b2-{0}-bFailure";

		public const string AvatarInitialSelect = "Avatar-InitialSelect";
		public const string AvatarUpgradeTap = "Avatar-Upgrade-Tap";
		public const string AvatarUpgradeSuccess = "Avatar-Upgrade-Success";
		public const string AvatarChange = "Avatar-Change";
		
		public const string AdShown = "Ad-Shown";
		public const string AdClicked = "Ad-Clicked";
		public const string AdClosed = "Ad-Closed";	
		
		public const string TutorialFBShown = "Tutorial-FB-Shown";
		public const string TutorialFBTap = "Tutorial-FB-Tap";
		public const string TutorialFBConnected = "Tutorial-FB-Connected";
		public const string TutorialLaterTap = "Tutorial-Later-Tap";
		
		public const string EnergyRefillTap = "Energy-Refill-Tap";
		public const string EnergyRefillPurchase = "Energy-Refill-Purchase";
		public const string EnergyRefillFailure = "Energy-Refill-Failure";
		public const string EnergyRefillCancel = "Energy-Refill-Cancel";		
		
		public const string StoreMapClicked = "Store-MapClicked";
		
		//All SpellFall Interactive events
		public const string SFInteractiveAd_AdViewPresented = "SFInteractiveAd_AdViewed";
		public const string SFInteractiveAd_Challenges_Try_Tapped = "SFInteractiveAd_Try_Tapped";
		public const string SFInteractiveAd_Challenges_Close_Tapped = "SFInteractiveAd_Close_Tapped";
		
		public const string SFInteractiveAd_ChallengesSuccess        = "SFInteractiveAd_Won";
		public const string SFInteractiveAd_ChallengesFailure        = "SFInteractiveAd_Lost";
		public const string SFInteractiveAd_ChallengesSuccess_Claim_Tapped = "SFInteractiveAd_Won_Claim_Tapped";
		public const string SFInteractiveAd_ChallengesFailure_Skip_Tapped  = "SFInteractiveAd_Lost_Skip_Tapped";
		public const string SFInteractiveAd_ChallengesFailure_Retry_Tapped = "SFInteractiveAd_Lost_Retry_Tapped";

		public const string SFInteractiveAd_InstallPop_Shown = "SFInteractiveAd_InstallPop_Shown";
		public const string SFInteractiveAd_Install_Tapped = "SFInteractiveAd_Install_Tapped";
		public const string SFInteractiveAd_InstallCancel_Tapped = "SFInteractiveAd_InstallCancel";
		public const string SFInteractiveAd_SpellFallInstall = "SFInteractiveAd_SpellFallInstalled";

		public const string NJDashAdShown = "NJDashAdShown";
		public const string NJDashNotNowTap = "NJDashNotNowTap";
		public const string NJDashShurikenWeaponTap = "NJDashShurikenWeaponTap";
		public const string NJDashPortalWeaponTap = "NJDashPortalWeaponTap";
		public const string NJDashRocketWeaponTap = "NJDashRocketWeaponTap";
		public const string NJDashInstallShown = "NJDashInstallShown";
		public const string NJDashInstallNow = "NJDashInstallNow";
		public const string NJDashInstallNotNow = "NJDashInstallNotNow";
		public const string NJDashInstalled = "NJDashInstalled";
	}
	
	// All the Params which are not in the dictionary will be added automatically to events like DI, PN, GN by code
	public class Parameters
	{
		/// <summary>
		/// Codes used as keys inside the packed "PP" string. GetParameterValue computes only some
		/// of them; a listed code it has no case for, such as VIA or LC, is added with an empty
		/// value unless the caller supplies it.
		/// </summary>
		public const string DeviceID = "DI";
		public const string DeviceModel = "DM";
		public const string DaysSinceInstall = "DS";
		public const string HighestPlayerLevelOwned = "PN";
		public const string CurrentAvatarSelected = "AS";
		public const string NumberOfGamesCompleted = "GN";
		public const string TotalChallengesCompleted = "XC";
		public const string AvatarPurchasedCount = "AT";
		public const string CoinsCount ="CC";
		public const string TrophiesCount = "TN";
		public const string GemsCount = "MN";
		public const string FacebookCancellationCount = "FBX";
		public const string AvatarPurchasedCancelCount = "AX";
		public const string GemsPurchaseCancelCount = "MX";	
		/// <summary>
		/// Shares its value with LifeRemaining: both read PlayerProfile.CurrentEnergyPoints.
		/// </summary>
		public const string CurrentEnergyLevel = "GE";
				
		/// <summary>
		/// No EventParameters list includes this code and GetParameterValue has no case for it, so
		/// it reaches the provider only when a caller puts it in the dictionary.
		/// </summary>
		public const string SFInteractiveAd_Moves = "Moves";

		public const string VIA_Custom = "VIA";
		public const string LevelClicked_Custom = "LC";
		public const string AvatarUnlocked_Custom = "AU";
		public const string FirstAvatarSlected_Custom = "A1";
		public const string GiftAcceptCount = "FC";
		public const string GiftSentCount = "FS";
		public const string CurrencyType_Custom = "ET";
		public const string CurrencyAmount_Custom = "EN";		
		
		public const string Challenge_01_Completed = "x1";
		public const string Challenge_02_Completed = "x2";
		public const string Challenge_03_Completed = "x3";
		public const string PlayerDeaths = "PD";
		public const string LevelCompletedCount = "LN";
		
		public const string AdId = "AI";
		public const string CharacterLevel_Custom = "CL";
		public const string CurrentLevelSelected = "LS";
		
		public const string LifeRemaining = "LR";
		public const string CompletedPosition_Custom = "CP";
		
		public const string Players = "PL";
		public const string MapSelected = "MP";
		public const string State = "ST";
		
		public const string Type = "TYPE";
		
		public const string OldAvatarSelected_Custom = "AO";
		public const string NJAD_ThemeShown = "THEME";
	}
	
	/// <summary>
	/// Event name or unformatted format string mapped to the codes that event must carry. Events
	/// with no entry send only the caller's parameters. The field is public, static and not
	/// readonly, so code elsewhere can change which codes get filled.
	/// </summary>
	public static Dictionary<string, string[]> EventParameters = new Dictionary<string, string[]>() {
				{Events.AppFirstStart, new string[]{Parameters.DeviceID}},
				{Events.FBLogin, new string[]{Parameters.HighestPlayerLevelOwned, Parameters.NumberOfGamesCompleted, Parameters.TotalChallengesCompleted}},
				{Events.FBLoginConnect, new string[]{GameEvents.Parameters.VIA_Custom, Parameters.FacebookCancellationCount}},
				{Events.FBLoginCancel, new string[]{GameEvents.Parameters.VIA_Custom, Parameters.FacebookCancellationCount}},
				{Events.MapPlayerTap, new string[]{Parameters.HighestPlayerLevelOwned, Parameters.NumberOfGamesCompleted, Parameters.TotalChallengesCompleted}},
				{Events.MapFBLoginTapFormat, new string[]{Parameters.HighestPlayerLevelOwned, Parameters.NumberOfGamesCompleted, Parameters.TotalChallengesCompleted, Parameters.CoinsCount, Parameters.TrophiesCount, Parameters.GemsCount}},
				{Events.MapAutoUnlockFormat, new string[]{Parameters.HighestPlayerLevelOwned, Parameters.NumberOfGamesCompleted, Parameters.TotalChallengesCompleted,
					Parameters.CoinsCount, Parameters.TrophiesCount, Parameters.GemsCount}},
				{Events.MapFinishNowTapFormat, new string[]{Parameters.HighestPlayerLevelOwned, Parameters.NumberOfGamesCompleted, Parameters.TotalChallengesCompleted,
					Parameters.CoinsCount, Parameters.TrophiesCount, Parameters.GemsCount, Parameters.CurrencyType_Custom, Parameters.CurrencyAmount_Custom}},
				{Events.GiftPSAccept, new string[]{Parameters.GiftAcceptCount, Parameters.CurrentEnergyLevel, Parameters.HighestPlayerLevelOwned, Parameters.NumberOfGamesCompleted,
					Parameters.TotalChallengesCompleted, Parameters.GemsCount, Parameters.CoinsCount}},
				{Events.GiftPSSend, new string[]{Parameters.GiftSentCount,Parameters.CurrentEnergyLevel, Parameters.HighestPlayerLevelOwned, Parameters.NumberOfGamesCompleted, 
					Parameters.TotalChallengesCompleted, Parameters.GemsCount, Parameters.CoinsCount}},
				
				{Events.ShopAvatarStoreShown, new string[]{GameEvents.Parameters.VIA_Custom}},
				{Events.ShopGemsStoreShown, new string[]{GameEvents.Parameters.VIA_Custom}},
				{Events.ShopLevelTap, new string[]{Parameters.LevelClicked_Custom}},
				{Events.ShopCharacterTap_Format, new string[]{GameEvents.Parameters.VIA_Custom, Parameters.HighestPlayerLevelOwned,
					Parameters.NumberOfGamesCompleted, Parameters.TotalChallengesCompleted, Parameters.CoinsCount,
					Parameters.CurrencyType_Custom, Parameters.CurrencyAmount_Custom, Parameters.AvatarPurchasedCancelCount, 
					Parameters.AvatarPurchasedCount, Parameters.DaysSinceInstall}},
				{Events.ShopCharacterPurchase_Format, new string[]{GameEvents.Parameters.VIA_Custom, Parameters.HighestPlayerLevelOwned,
					Parameters.NumberOfGamesCompleted, Parameters.TotalChallengesCompleted, Parameters.CoinsCount,
					Parameters.CurrencyType_Custom, Parameters.CurrencyAmount_Custom, Parameters.AvatarPurchasedCancelCount, 
					Parameters.AvatarPurchasedCount, Parameters.DaysSinceInstall}},
				{Events.AvatarInitialSelect, new string[]{Parameters.FirstAvatarSlected_Custom}},
				{Events.AvatarUpgradeTap, new string[]{Parameters.VIA_Custom , Parameters.HighestPlayerLevelOwned, 
					Parameters.NumberOfGamesCompleted, Parameters.TotalChallengesCompleted, Parameters.CoinsCount,
					Parameters.GemsCount, Parameters.CurrentAvatarSelected, Parameters.AvatarPurchasedCount, Parameters.AvatarUnlocked_Custom, 
					Parameters.CurrencyType_Custom, Parameters.CurrencyAmount_Custom, Parameters.DaysSinceInstall}},				
				{Events.AvatarUpgradeSuccess, new string[]{Parameters.VIA_Custom , Parameters.HighestPlayerLevelOwned, 
					Parameters.NumberOfGamesCompleted, Parameters.TotalChallengesCompleted, Parameters.CoinsCount,
					Parameters.GemsCount, Parameters.CurrentAvatarSelected, Parameters.AvatarPurchasedCount, Parameters.AvatarUnlocked_Custom, 
					Parameters.CurrencyType_Custom, Parameters.CurrencyAmount_Custom, Parameters.DaysSinceInstall}},				
				{Events.AvatarChange, new string[]{Parameters.VIA_Custom , Parameters.HighestPlayerLevelOwned, 
					Parameters.NumberOfGamesCompleted, Parameters.TotalChallengesCompleted, Parameters.CoinsCount,
					Parameters.GemsCount, Parameters.CurrentAvatarSelected, Parameters.AvatarPurchasedCount, Parameters.DaysSinceInstall}},
				{Events.AdShown, new string[]{Parameters.AdId}},
				{Events.AdClicked, new string[]{Parameters.AdId}},
				{Events.AdClosed, new string[]{Parameters.AdId}},
				
				{Events.EnergyLost, new string[]{Parameters.VIA_Custom, Parameters.HighestPlayerLevelOwned, Parameters.NumberOfGamesCompleted, Parameters.TotalChallengesCompleted,
					Parameters.CoinsCount, Parameters.GemsCount, Parameters.CurrentAvatarSelected, Parameters.AvatarPurchasedCount, Parameters.TrophiesCount, Parameters.LifeRemaining, Parameters.CurrentLevelSelected, 
					Parameters.CharacterLevel_Custom}},
		};
	
    /// <summary>
    /// Only this overload writes the name through Util.Log. It then passes a new empty dictionary,
    /// so every listed code for the event is computed from game state.
    /// </summary>
    public static void LogEvent(string eventName)
    {
		Util.Log(eventName);
		LogEvent(eventName, new Dictionary<string, string>());
    }	
	
	public static void LogEvent(string eventName, Dictionary<string, string> parameterDictionary)
	{
		// For plain names the event name itself is the table key; a name missing from the table
		// yields null, and AddMissingParameters then adds nothing.
		string[] eventParameters = EventParameters.ContainsKey(eventName) ? EventParameters[eventName] : null;
		// Fills the caller's dictionary in place, so after the call the caller's dictionary also
		// holds the computed entries.
		AddMissingParameters(eventParameters, parameterDictionary);
		
		ProviderLogEvent(eventName, parameterDictionary);
	}
		
	public static void LogEvent(string eventFormat, string eventFormatParameter, Dictionary<string, string> parameterDictionary)
	{
		// The lookup must use the format, not the formatted name, because the table is keyed by
		// strings such as "Map-Z{0}-AutoUnlock" and "Map-Z4-AutoUnlock" would never match.
		string[] eventParameters = EventParameters.ContainsKey(eventFormat) ? EventParameters[eventFormat] : null;
		// Only one argument is supplied, so a format that also contains {1} makes string.Format
		// throw FormatException; such formats belong to the two-argument overload.
		string eventName = string.Format(eventFormat, eventFormatParameter);		
		AddMissingParameters(eventParameters, parameterDictionary);
		
		ProviderLogEvent(eventName, parameterDictionary);
    }	
	
	public static void LogEvent(string eventFormat, string eventFormatParameter_01, string eventFormatParameter_02, Dictionary<string, string> parameterDictionary)
	{
		// Same lookup-by-format rule as the one-argument overload; lookup and formatting are
		// independent, so their order here does not matter.
		string[] eventParameters = EventParameters.ContainsKey(eventFormat) ? EventParameters[eventFormat] : null;
		// With "Z{0}-L{1}-GameCompleted", ("2", "5") gives "Z2-L5-GameCompleted".
		string eventName = string.Format(eventFormat, eventFormatParameter_01, eventFormatParameter_02);		
		AddMissingParameters(eventParameters, parameterDictionary);
		
		ProviderLogEvent(eventName, parameterDictionary);
    }
		
	/// <summary>
	/// Collapses the whole dictionary into a single "PP" parameter, so the provider receives one
	/// key however many codes the event carries.
	/// </summary>
	private static void ProviderLogEvent(string eventName, Dictionary<string, string> parameters){
		// For {"VIA":"Map", "FBX":"2"} this gives "VIA:Map;FBX:2", in the dictionary's enumeration
		// order.
		string ppVal = FlurryParamFromDict(parameters);
		
		Dictionary<string, string> flurryParams = 
			new Dictionary<string, string>(){	{"PP", ppVal}};
		
		// Relies on FlurrySessionManager.instance being set when any event is logged.
		FlurrySessionManager.instance.LogEvent(eventName, flurryParams);
	}
	
	/// <summary>
	/// Adds, for each listed code the dictionary lacks, the value GetParameterValue returns. Keys
	/// already present are left alone, so a caller's value always wins over a computed one. A null
	/// list or null dictionary makes this a no-op.
	/// </summary>
	private static void AddMissingParameters(string[] parameterNames, Dictionary<string, string> parameters) {
		if(parameterNames != null && parameters != null) {
			foreach(string eventPapram in parameterNames) {
				// The ContainsKey check also stops Add from throwing if a code appears twice in a
				// list.
				if(!parameters.ContainsKey(eventPapram)) {
					parameters.Add(eventPapram, GetParameterValue(eventPapram));
				}
			}
		}		
	}
	
	// Parameter name to actual parameter value conversio
	private static string GetParameterValue(string parameter) {
		// Stays empty for any code without a case below, so such codes are still sent, as "CODE:"
		// with no value.
		string retParameter = string.Empty;
		
		// Case labels are the Parameters constants, so a code's string value and the key it is
		// read by always match.
		switch(parameter) {
		case GameEvents.Parameters.DeviceID :
			retParameter = Util.DeviceId;
			break;
		case GameEvents.Parameters.DeviceModel :
			retParameter = Util.DeviceModel;
			break;
		case GameEvents.Parameters.DaysSinceInstall :
			// Numeric values are converted with ToString, so the packed string carries text such
			// as "12".
			retParameter = PlayerProfile.DaysSinceInstall.ToString();
			break;
		case GameEvents.Parameters.HighestPlayerLevelOwned :
			retParameter = CharacterManager.HighestCharacterLevelOwned.ToString();
			break;
		case GameEvents.Parameters.CurrentAvatarSelected :
			retParameter = PlayerProfile.CurrentCharacterName;
			break;
		case GameEvents.Parameters.AvatarPurchasedCount :
			// Sends how many entries the owned-characters tuple holds, not a stored counter.
			retParameter = PlayerProfile.CharactersOwnedTuple.Length.ToString();
			break;
		case GameEvents.Parameters.NumberOfGamesCompleted :
			retParameter = ZoneManager.TotalGamesPlayed.ToString();
			break;
		case GameEvents.Parameters.TotalChallengesCompleted :
			retParameter = ChallengeManager.TotalChallengesCompleted.ToString();
			break;
		case GameEvents.Parameters.CoinsCount :
			retParameter = PlayerProfile.Coins.ToString();
			break;
		case GameEvents.Parameters.TrophiesCount :
			retParameter = PlayerProfile.CurrentTrophies.ToString();
			break;
		case GameEvents.Parameters.GemsCount :
			retParameter = PlayerProfile.CurrentGems.ToString();
			break;
		case GameEvents.Parameters.FacebookCancellationCount :
			retParameter = FacebookSDK.FacebookFailureCount.ToString();
			break;
		case GameEvents.Parameters.AvatarPurchasedCancelCount :
			retParameter = CharacterManager.CharacterPurchaseCancelCount.ToString();
			break;
		case GameEvents.Parameters.GemsPurchaseCancelCount :
			retParameter = Store.GemsPurchaseCancelCount.ToString();
			break;
		case GameEvents.Parameters.CurrentEnergyLevel :		
		// Falls through from CurrentEnergyLevel: both codes report the same energy value.
		case GameEvents.Parameters.LifeRemaining :
			retParameter = PlayerProfile.CurrentEnergyPoints.ToString();
			break;
		case GameEvents.Parameters.CharacterLevel_Custom :
			retParameter = PlayerProfile.CurrentCharacterLevel.ToString();
			break;			
		// Codes ending in _Custom, plus VIA, AI, LS and the rest with no case, land here and keep
		// the empty default.
		default:
			break;
		}
		
		return retParameter;
	}

    /// <summary>
    /// Joins each pair as key, a colon, value, then a semicolon, and removes the trailing
    /// separator. An empty dictionary gives an empty string. Keys and values are written unescaped.
    /// </summary>
    public static string FlurryParamFromDict(Dictionary<string, string> d)
    {
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, string> p in d)
        {
            // The separator is appended after every pair, including the last; the trim below
            // removes the final one.
            sb.Append(p.Key).Append(":").Append(p.Value).Append(';');
        }

        string retString = sb.ToString();
        // TrimEnd strips every trailing ';', not only the last separator: "DI:x;" becomes "DI:x",
        // and a last value that itself ends in ';' loses it too.
        retString = retString.TrimEnd(';');
        return retString;
    }
}
