/// <summary>
/// Exposes saved player and app preferences as static properties. Each property reads and writes
/// one key through the LocalStorage singleton, so the class holds no state of its own and values
/// outlive the session. When a key was never written, getters return whatever default LocalStorage
/// supplies, except the ad provider and ad id getters, which apply their own fallbacks. The two
/// sound toggles store the new value and then report the change to two event loggers. Two constants
/// hold store product identifiers, one for a character purchase and one for an energy refill.
/// </summary>
public class Settings
{
	public const string CharacterProductId = "com.zenlalio.tinyrunseasons.character_01";
	public const string EnergyProductId = "com.zenlalio.tinyrunseasons.energyrefill";

	public static bool IsBackgroundMusicOn
	{
		// On a fresh install the music state is whatever LocalStorage's bool default is, not a
		// value chosen here.
		get => LocalStorage.Instance.GetBoolOrDefault("IS_BG_MUSIC_ON");
		set
		{
			// The value is stored before logging, so it is kept even if a logger call throws.
			LocalStorage.Instance.SetBool("IS_BG_MUSIC_ON", value);
			// Both loggers get the same event name, picked from the new value. There is no check
			// against the old value, so assigning the same value twice logs twice.
			GameEvents.LogEvent(value ? "Set-SoundOn" : "Set-SoundOff");
			GAEvents.LogEvent(GAEvents.GAEventType.Navigation, value ? "Set-SoundOn" : "Set-SoundOff");
		}
	}

	public static bool IsSoundFxOn
	{
		get => LocalStorage.Instance.GetBoolOrDefault("IS_SOUND_FX_ON");
		set
		{
			LocalStorage.Instance.SetBool("IS_SOUND_FX_ON", value);
			GameEvents.LogEvent(value ? "Set-SoundFxOn" : "Set-SoundFxOff");
			GAEvents.LogEvent(GAEvents.GAEventType.Navigation, value ? "Set-SoundFxOn" : "Set-SoundFxOff");
		}
	}

	public static bool IsDetailedStatsEnabled
	{
		get => LocalStorage.Instance.GetBoolOrDefault("detailed_stats");
		set => LocalStorage.Instance.SetBool("detailed_stats", value);
	}

	/// <summary>
	/// This is fixed to true and has no setter, unlike IsShowAd, which is saved.
	/// </summary>
	public static bool IsAdEnabled => true;

	public static bool IsShowAd
	{
		get => LocalStorage.Instance.GetBoolOrDefault("show_ad");
		set => LocalStorage.Instance.SetBool("show_ad", value);
	}

	public static string AdProvider
	{
		get
		{
			string value = LocalStorage.Instance.GetStringOrDefault("ad_provider");
			// A missing or empty stored string falls back to a fixed provider name, so assigning
			// an empty string restores that fallback.
			return string.IsNullOrEmpty(value) ? "Flurry" : value;
		}
		set => LocalStorage.Instance.SetString("ad_provider", value);
	}

	public static int AdFrequency
	{
		get => LocalStorage.Instance.GetIntOrDefault("ad_frequency");
		set => LocalStorage.Instance.SetInt("ad_frequency", value);
	}

	public static int AdId
	{
		get
		{
			// HasKey is checked first, so an unset key yields 0 no matter what default
			// GetIntOrDefault would give.
			return LocalStorage.Instance.HasKey("last_ad_id") ? LocalStorage.Instance.GetIntOrDefault("last_ad_id") : 0;
		}
		set => LocalStorage.Instance.SetInt("last_ad_id", value);
	}

	public static bool IsRated
	{
		get => LocalStorage.Instance.GetBoolOrDefault("is_rated");
		set => LocalStorage.Instance.SetBool("is_rated", value);
	}

	public static int RateUsFrequency
	{
		get => LocalStorage.Instance.GetIntOrDefault("rate_us_frequency");
		set => LocalStorage.Instance.SetInt("rate_us_frequency", value);
	}

	public static int EnergyNotificationId
	{
		get => LocalStorage.Instance.GetIntOrDefault("energy_notification_id");
		set => LocalStorage.Instance.SetInt("energy_notification_id", value);
	}

	public static int UnlockNotificationId
	{
		get => LocalStorage.Instance.GetIntOrDefault("unlock_notification_id");
		set => LocalStorage.Instance.SetInt("unlock_notification_id", value);
	}

	public static int RaceCount
	{
		get => LocalStorage.Instance.GetIntOrDefault("race_count");
		set => LocalStorage.Instance.SetInt("race_count", value);
	}

	/// <summary>
	/// This uses its own key, separate from RaceCount, so the two counters can be changed or reset
	/// independently.
	/// </summary>
	public static int RaceCountForDFPandNative
	{
		get => LocalStorage.Instance.GetIntOrDefault("race_count_for_dfp_native");
		set => LocalStorage.Instance.SetInt("race_count_for_dfp_native", value);
	}

	public static bool IsTappedOnInstallButtonOfNinjump
	{
		get => LocalStorage.Instance.GetBoolOrDefault("IS_NINJUMP_INSTALL_BUTTON_TAPPED");
		set => LocalStorage.Instance.SetBool("IS_NINJUMP_INSTALL_BUTTON_TAPPED", value);
	}

	public static float fTappedOnInstallButtonTimer
	{
		get => LocalStorage.Instance.GetFloatOrDefault("INSTALL_BUTTON_TAP_TIME_OUT");
		set => LocalStorage.Instance.SetFloat("INSTALL_BUTTON_TAP_TIME_OUT", value);
	}

	public static int NinjaCoverDistance
	{
		get => LocalStorage.Instance.GetIntOrDefault("NinjaCoverDistance");
		set => LocalStorage.Instance.SetInt("NinjaCoverDistance", value);
	}

	public static int NinjaCollectCoines
	{
		get => LocalStorage.Instance.GetIntOrDefault("NinjaCollectCoines");
		set => LocalStorage.Instance.SetInt("NinjaCollectCoines", value);
	}

	/// <summary>
	/// The key string matches the property name, including its casing. Renaming the property is
	/// safe only if the string is kept, or saved values are lost.
	/// </summary>
	public static bool isHideSkipButtonOnLostAni
	{
		get => LocalStorage.Instance.GetBoolOrDefault("isHideSkipButtonOnLostAni");
		set => LocalStorage.Instance.SetBool("isHideSkipButtonOnLostAni", value);
	}

	public static bool isCharacterChallengeVisible
	{
		get => LocalStorage.Instance.GetBoolOrDefault("isCharacterChallengeVisible");
		set => LocalStorage.Instance.SetBool("isCharacterChallengeVisible", value);
	}

	public static int ChallengeCoverDistance
	{
		get => LocalStorage.Instance.GetIntOrDefault("ChallengeCoverDistance");
		set => LocalStorage.Instance.SetInt("ChallengeCoverDistance", value);
	}

	public static int ChallengeBonusRun
	{
		get => LocalStorage.Instance.GetIntOrDefault("ChallengeBonusRun");
		set => LocalStorage.Instance.SetInt("ChallengeBonusRun", value);
	}

	public static int RewardValueForCoverDistance
	{
		get => LocalStorage.Instance.GetIntOrDefault("RewardValueForCoverDistance");
		set => LocalStorage.Instance.SetInt("RewardValueForCoverDistance", value);
	}

	public static int RewardValueForBonusRun
	{
		get => LocalStorage.Instance.GetIntOrDefault("RewardValueForBonusRun");
		set => LocalStorage.Instance.SetInt("RewardValueForBonusRun", value);
	}

	/// <summary>
	/// This follows the same pattern as the earlier tapped flag but uses separate keys, so the two
	/// flags are tracked independently.
	/// </summary>
	public static bool IsTappedOnInstallButtonOfNJDash
	{
		get => LocalStorage.Instance.GetBoolOrDefault("IS_NJDASH_INSTALL_BUTTON_TAPPED");
		set => LocalStorage.Instance.SetBool("IS_NJDASH_INSTALL_BUTTON_TAPPED", value);
	}

	public static float fTappedOnInstallButtonTimerOfNJDash
	{
		// This is kept apart from the earlier timer key, so updating one never affects the other.
		get => LocalStorage.Instance.GetFloatOrDefault("NJDASH_INSTALL_BUTTON_TAP_TIME_OUT");
		set => LocalStorage.Instance.SetFloat("NJDASH_INSTALL_BUTTON_TAP_TIME_OUT", value);
	}
}
