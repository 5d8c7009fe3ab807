using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Player Profile: This is where all user information must go such as
/// coins, characters owned, current character, and possibly more in the
/// future.
///
/// Note that player-owned zones/levels are NOT stored here.  See
/// ZoneManager.cs for that.
/// </summary>
public class PlayerProfile
{
	// Synchronization lock for read/write of the IsDirty flag.
	private static object _IsDirtyLock = new object();

	// By default the IsDirty flag is false.
	private static bool _IsDirty = false;

	// By default time stamp is "now", in our case, we use UTC time with
	// timezone offset preserved.  The property LastChangeTimestamp
	// returns the time in UTC (Unix times are generally UTC).
	private static DateTime _LastChangeTimestamp = DateTime.UtcNow;

	/// <summary>
	/// Each cached field below is filled lazily from LocalStorage on first read and written through
	/// on set; Refresh clears them so the next read goes back to storage.
	/// </summary>
	private static string _PlayerName = null;
	private static string _CurrentCharacterName = null;
	private static GameObject _SinglePlayerPrefab = null;
	private static GameObject _MultiPlayerPrefab = null;
	private static int _Coins = 0;

	/// <summary>
	/// Characters owned require a (string, int) pairing, where string is
	/// the character's name, and the int is the character's level.
	/// </summary>
	private static Tuple<string, int>[] _CharactersOwnedTuple = null;
	/// <summary>
	/// Stored inverted: 0 means first time, so a missing key, read as 0, reports true.
	/// </summary>
	private static int _IsFirstTime = 0;
	private static int _IsAppRated;

	/// <summary>
	/// Level information is various number of pairs of indivudual
	/// information.  It's best if we have a Dictionary-type data structure
	/// to indicate level's number to level's information, and a list as a
	/// backing field for the Dictionary.
	/// </summary>
	private static List<PlayerLevelInfo> _LevelList = null;
	private static Dictionary<int, PlayerLevelInfo> _Levels = null;

	/// <summary>
	/// Int caches treat 0 or below as "not loaded", so a stored 0 is re-read from LocalStorage on
	/// every access.
	/// </summary>
	private static int _CurrentTrophies;
	private static int _CurrentGems;
	private static int _TimeToRefill;
	private static int _CurrentEnergyPoints;
	private static int _MaxEnergyPoints;
	/// <summary>
	/// Holds a Unix timestamp in seconds; the int form limits the range to what fits in 32 bits.
	/// </summary>
	private static int _LastPlayedTime;
	private static int _LastEnergyRefillTime;

	/// <summary>
	/// DIRTY: Is flag indicating if the player profile is local/memory
	/// copy is different from what's on the server.  Uses synchronization
	/// lock for writes even though bool reads/writes are atomic
	/// operations (because this is a static property).
	/// </summary>
	public static bool IsDirty
	{ get { return _IsDirty; } }

	/// <summary>
	/// Time stamp of the last time we modified the profile.
	/// </summary>
	public static DateTime LastChangeTimestamp
	{ get { return _LastChangeTimestamp; } }

	/// <summary>
	/// Marks the Player Profile as Dirty, and updates the time stamp.
	/// </summary>
	public static void MarkAsDirty()
	{
		// Flag and timestamp change together under the lock, so MarkAsClean never sees one updated
		// without the other.
		lock(_IsDirtyLock)
		{
			_IsDirty = true;
			_LastChangeTimestamp = DateTime.UtcNow;
		}
	}

	/// <summary>
	/// Marks the Player Profile as clean, but ONLY IF the time stamp is
	/// the same.  Otherwise it means the player profile has changed
	/// since the last time we saved the player profile.
	/// </summary>
	/// <param name="timestamp">DateTime stamp we want to check.</param>
	public static void MarkAsClean(DateTime timestamp)
	{
		lock(_IsDirtyLock)
		{
			// A save captures the timestamp before writing; if any change landed since, the stamps
			// differ and the profile stays dirty.
			if (timestamp == _LastChangeTimestamp)
			{
				_IsDirty = false;
			}
		}
	}

	/// <summary>
	/// The date that this app was installed.
	/// </summary>
	public static DateTime InstalledDate
	{
		get
		{
			// If the key was never written, this yields the default int and the date is the Unix
			// epoch.
			int installedDateTimestamp = LocalStorage.Instance.GetIntOrDefault ("installed_date");
			return Util.FromUnixTimestamp (installedDateTimestamp);
		}
	}

	/// <summary>
	/// The # of days this app has been installed.
	/// </summary>
	public static int DaysSinceInstall
	{
		get
		{
			// Convert.ToInt32 rounds to the nearest whole day, so 1.6 days reports 2.
			return Convert.ToInt32 ((DateTime.UtcNow - InstalledDate).TotalDays);
		}
	}

	/// <summary>
	/// This is the getting/setting method to retrieve the player's name.  The
	/// name should also be equal to 'Local' owned character's name.
	/// </summary>
	public static string PlayerName
	{
		get
		{
			return GenericGet<string> ("name", ref _PlayerName, LocalStorage.Instance.GetString);
		}
		set
		{
			GenericSet<string> ("name", value, ref _PlayerName, LocalStorage.Instance.SetString);
		}
	}

	/// <summary>
	/// This getting and setting method gets the currently equiped/selected
	/// character name of the player.
	/// </summary>
	public static string CurrentCharacterName
	{
		get
		{
			return GenericGet<string> ("current_character", ref _CurrentCharacterName, LocalStorage.Instance.GetString);
		}
		set
		{
			GenericSet<string> ("current_character", value, ref _CurrentCharacterName, LocalStorage.Instance.SetString);
			// Cached prefabs belong to the old character, so they are dropped and rebuilt on next
			// read.
			_SinglePlayerPrefab = null;
			_MultiPlayerPrefab = null;
		}
	}

	/// <summary>
	/// Retrieves the currently save character's level.  If the player is
	/// not yet saved, we return zero.
	/// </summary>
	public static int CurrentCharacterLevel
	{
		get
		{
			return GetCharacterLevel(CurrentCharacterName);
		}
	}

	/// <summary>
	/// Gets and sets the current character the player is using,
	/// this function makes its lookup from the CharacterManager.
	/// </summary>
	public static Character CurrentCharacter
	{
		get
		{
			// Throws if the saved name is not a key in CharacterManager.Characters.
			return CharacterManager.Characters[CurrentCharacterName];
		}
		set
		{
			// The profile stores CharacterAtlas as the character name, so lookups by
			// CurrentCharacterName must use that key.
			CurrentCharacterName = value.CharacterAtlas;
		}
	}

	/// <summary>
	/// Gets the GameObject prefab for the desired character being used.
	/// </summary>
	public static GameObject SinglePlayerPrefab
	{
		get
		{
			if (_SinglePlayerPrefab == null)
			{
				// Built only on first read or after the character changes; a later PlayerName
				// change does not rebuild it.
				PlayerInfo playerInfo = new PlayerInfo { m_sCharacterName = CurrentCharacterName, m_sPlayerName = PlayerName };
				
				_SinglePlayerPrefab = GameManager.Instance.GetPlayerPrefab(playerInfo, GameMode.SinglePlayer, false);
			}

			return _SinglePlayerPrefab;
		}
	}
	
	/// <summary>
	/// Gets the GameObject prefab for the desired character being used.
	/// </summary>
	public static GameObject MultiPlayerPrefab
	{
		get
		{
			if (_MultiPlayerPrefab == null)
			{
				PlayerInfo playerInfo = new PlayerInfo { m_sCharacterName = CurrentCharacterName, m_sPlayerName = PlayerName };
				
				_MultiPlayerPrefab = GameManager.Instance.GetPlayerPrefab(playerInfo, GameMode.Multiplayer, false);
			}
			
			return _MultiPlayerPrefab;
		}
	}

	/// <summary>
	/// This is the getting/setting property for the player's coins.
	///
	/// NOTE: setting only accepts an int value.
	/// </summary>
	public static int Coins
	{
		get
		{
			return GenericGet("coins", ref _Coins);
		}
		set
		{
			GenericSet<int>("coins", value, ref _Coins, LocalStorage.Instance.SetInt);
		}
	}

	/// <summary>
	/// Characters Owned is a tuple collection of Character (string) and char count (int).
	/// </summary>
	public static Tuple<string, int>[] CharactersOwnedTuple
	{
		get
		{
			// Null cache triggers a storage read; a missing key gives an empty array, not null, so
			// it is read only once.
			return GenericGet<Tuple<string, int>[]>("characters_owned", ref _CharactersOwnedTuple, GetTupleArray);
		}
		set
		{
			GenericSet<Tuple<string, int>[]> ("characters_owned", value, ref _CharactersOwnedTuple, SetTupleArray);
		}
	}

	/// <summary>
	/// Is First Time flag unless set explicitly to false.  Default is true.
	/// </summary>
	public static bool IsFirstTime
	{
		get
		{
			return GenericGet("is_first_time", ref _IsFirstTime) == 0;
		}
		set
		{
			// Inverted on write to match the getter: false is stored as 1.
			GenericSet("is_first_time", value ? 0 : 1, ref _IsFirstTime, LocalStorage.Instance.SetInt);
		}
	}

	/// <summary>
	/// Is the app rated flag, default to false.
	/// </summary>
	public static bool IsAppRated
	{
		get
		{
			return GenericGet("is_rated_app", ref _IsAppRated) == 1;
		}
		set
		{
			GenericSet("is_rated_app", value ? 1 : 0, ref _IsAppRated, LocalStorage.Instance.SetInt);
		}
	}

	/// <summary>
	/// Gets all locally stored scores by level.
	/// </summary>
	public static Dictionary<int, PlayerLevelInfo> Levels
	{
		get
		{
			if (_Levels == null)
			{
				// Built once from ZoneManager's level list; reading each level's saved string by
				// its LevelNumberStr key.
				_LevelList = new List<PlayerLevelInfo>();
				_Levels = new Dictionary<int, PlayerLevelInfo>();

				// Use ZoneManager's list of levels to build playerlevel info
				foreach (LevelInfo level in ZoneManager.AllLevels)
				{
					PlayerLevelInfo playerLvlInfo = new PlayerLevelInfo(level.LevelNumber, LocalStorage.Instance.GetString(level.LevelNumberStr));

					// Add it to our data structures for caching
					_Levels.Add(level.LevelNumber, playerLvlInfo);
					_LevelList.Add(playerLvlInfo);
				}
			}

			return _Levels;
		}
	}

	/// <summary>
	/// This is the getting/setting property for the current player trophies.
	/// </summary>
	public static int CurrentTrophies
	{
		get
		{
			return GenericGet("current_trophies", ref _CurrentTrophies);
		}
		set
		{
			GenericSet<int>("current_trophies", value, ref _CurrentTrophies, LocalStorage.Instance.SetInt);
		}
	}

	/// <summary>
	/// This is the getting/setting property for the player's current
	/// gems value.
	/// </summary>
	public static int CurrentGems
	{
		get
		{
			return GenericGet("current_gems", ref _CurrentGems);
		}
		set
		{
			GenericSet<int>("current_gems", value, ref _CurrentGems, LocalStorage.Instance.SetInt);
		}
	}

	/// <summary>
	/// TIMERS: This is the getting/setting property for the amount of time
	/// (in minutes) it takes for the player to refill 1 energy point.
	/// </summary>
	public static int TimeToRefill
	{
		get
		{
			return GenericGet("time_to_refill", ref _TimeToRefill);
		}
		set
		{
			GenericSet("time_to_refill", value, ref _TimeToRefill, LocalStorage.Instance.SetInt);
		}
	}

	/// <summary>
	/// TIMERS: This is the getting/setting property for the current
	/// culminated energy points of the player.  It's like the num racers
	/// available to play.
	/// </summary>
	public static int CurrentEnergyPoints
	{
		get
		{
			return GenericGet("current_energy_points", ref _CurrentEnergyPoints);
		}
		set
		{
			GenericSet("current_energy_points", value, ref _CurrentEnergyPoints, LocalStorage.Instance.SetInt);
		}
	}

	/// <summary>
	///  TIMERS: This is the getting/setting property for the maximum amount of
	///  energy points that player can have.
	/// </summary>
	public static int MaxEnergyPoints
	{
		get
		{
			return GenericGet("max_energy_points", ref _MaxEnergyPoints);
		}
		set
		{
			GenericSet("max_energy_points", value, ref _MaxEnergyPoints, LocalStorage.Instance.SetInt);
		}
	}

	/// <summary>
	/// TIMERS: This gets the number of gems needed to top up the energy
	/// points to the max.
	/// </summary>
	public static int GemsRequiredToRefillEnergy
	{
		get
		{
			// Missing energy converted to seconds: 3 points missing at 7 minutes each gives 3 * 7
			// * 60 = 1260.
			int lackingEnergy = (MaxEnergyPoints - CurrentEnergyPoints) * TimeToRefill * 60;
			int gemsNeeded = MonetaryExchange.Convert("Time", "Gems", lackingEnergy);
			return gemsNeeded;
		}
	}

	/// <summary>
	/// TIMERS: This is the getting/setting property for the date/time the
	/// player last played the game.
	/// </summary>
	public static DateTime LastPlayedTime
	{
		get
		{
			int lastPlayedTimestamp = GenericGet("last_played_time", ref _LastPlayedTime);
			return Util.FromUnixTimestamp(lastPlayedTimestamp);
		}
		set
		{
			// Stored in seconds; the int cast truncates and ties the range to 32 bits.
			GenericSet<int>("last_played_time", (int)Util.ToUnixTimestamp(value), ref _LastPlayedTime, LocalStorage.Instance.SetInt);
		}
	}

	/// <summary>
	/// TIMERS: This is the getting/setting property for the date/time last
	/// time an energy point was re-filled.
	/// </summary>
	public static DateTime LastEnergyRefillTime
	{
		get
		{
			int lastEnergyRefillTimestamp = GenericGet("last_refill_time", ref _LastEnergyRefillTime);
			return Util.FromUnixTimestamp(lastEnergyRefillTimestamp);
		}
		set
		{
			GenericSet<int>("last_refill_time", (int)Util.ToUnixTimestamp(value), ref _LastEnergyRefillTime, LocalStorage.Instance.SetInt);
		}
	}

	/// <summary>
	/// This methods takes a character to be added to inventory.  It will
	/// return false if the character is null.  Otherwise, if the character
	/// is not null, it will return true.
	///
	/// Note that the Character object has to be first obtained from the
	/// CharacterManager, and not some arbitrary class that is duplicating a
	/// Character instance.
	/// </summary>
	/// <param name="character">Character.</param>
	public static bool AddCharacterToInventory(Character character)
	{
		if (character != null)
		{
			// An empty stored list means nothing owned yet, so the first add also logs the
			// initial-select events. The getter loads the stored list into the cache first.
			if (CharactersOwnedTuple.Length == 0)
			{
				// Initialize the list to size 0
				_CharactersOwnedTuple = new Tuple<string, int>[0];

				// This is our first character that we are adding.
				// Analytics: - Event: Avatar-InitialSelect
				GameEvents.LogEvent("Avatar-InitialSelect", new Dictionary<string, string> { { "A1", character.Name } });
				GAEvents.LogEvent(GAEvents.GAEventType.Gameplay, "Avatar-InitialSelect", new Dictionary<string, string> { { "A1", character.Name } });
			}

			// Duplicates are not checked; adding an owned character appends a second entry.
			Util.AddElementToArray(ref _CharactersOwnedTuple, new Tuple<string, int>(character.Name, character.DefaultLevel));
			GenericSet<Tuple<string, int>[]>("characters_owned", _CharactersOwnedTuple, ref _CharactersOwnedTuple, SetTupleArray);
			return true;
		}

		return false;
	}

	/// <summary>
	/// This method takes the character to be upgraded, and its character
	/// level to upgrade.
	/// </summary>
	/// <param name="character">Character.</param>
	/// <param name="level">Level.</param>
	public static void UpgradeCharacterLevel(string character, int level)
	{
		// Tuple is mutated in place, so the cached array already holds the new level before it is
		// written back.
		foreach (Tuple<string, int> t in CharactersOwnedTuple)
		{
			if (t.First == character)
			{
				Util.Log("[PlayerProfile] Upgrading '" + character + "' to level " + level);
				t.Second = level;
				break;
			}
		}

		// Writes through SetTupleArray directly, which also marks the profile dirty.
		SetTupleArray("characters_owned", CharactersOwnedTuple);
	}

	/// <summary>
	/// Returns the level of the character. If the character hasn't been bought yet, 0.
	/// </summary>
	/// <returns>The character level.</returns>
	/// <param name="character">Character.</param>
	public static int GetCharacterLevel(string character)
	{
		if (CharactersOwnedTuple != null && CharactersOwnedTuple.Length > 0)
		{
			// First match wins if a name appears more than once.
			var owned = CharactersOwnedTuple.FirstOrDefault(t => t.First == character);

			return owned != null ? owned.Second : 0;
		}

		return 0;
	}

	/// <summary>
	/// Returns whether the character has been bought by the player or not.
	/// </summary>
	/// <returns><c>true</c>, if character purchased was ised, <c>false</c> otherwise.</returns>
	/// <param name="character">Character.</param>
	public static bool IsCharacterPurchased(string character)
	{
		return (CharactersOwnedTuple != null && CharactersOwnedTuple.Length > 0) ?
			CharactersOwnedTuple.Any(t => t.First == character) : false;
	}
	
	/// <summary>
	/// Initialize the player profile.  This should only be called whenever it's the first time
	/// the player is starting the app.
	/// </summary>
	public static void Initialize()
	{
		// *** DANGER *** Reset the save file, or save it for the first
		// time.
		Util.Log ("*** WARNING *** [PlayerProfile] Initialize Values to Defaults");

		// Order matters: IsFirstTime is written first so a crash mid-setup still leaves the
		// default flow marked done.
		IsFirstTime = false;
		Coins = 0;
		CurrentGems = 0;
		// Starts at full energy: 8 of 8 with one point every 7 minutes.
		CurrentEnergyPoints = 8;
		CurrentTrophies = 0;
		MaxEnergyPoints = 8;
		// Local time is passed here while other timestamps use UTC; ToUnixTimestamp decides how
		// that converts.
		LastPlayedTime = DateTime.Now;
		LastEnergyRefillTime = DateTime.Now;
		TimeToRefill = 7;
		IsAppRated = false;

		// Name as of this time will be static
		PlayerName = "Player1";

		// INTENTIONAL flow so that both are set.
		CharactersOwnedTuple = new Tuple<string, int>[]{ new Tuple<string, int>("Santa", 1) };
		// Set after the owned list so the current character is always one the player owns.
		CurrentCharacterName = "Santa";

		// Ultimate Defaults for the game for automation level random function/test/configurations
		LocalStorage.Instance.SetInt("current_zone", 1);
		LocalStorage.Instance.SetInt("current_level", 1);
		LocalStorage.Instance.SetBool("detailed_stats", false);
		LocalStorage.Instance.SetString("ad_provider", "June");
		LocalStorage.Instance.SetInt("ad_frequency", 1);
		LocalStorage.Instance.SetInt("rate_us_frequency", 4);
		// Seeds the value read back by InstalledDate and DaysSinceInstall.
		LocalStorage.Instance.SetInt("installed_date", Util.CurrentUTCTimestamp);
		LocalStorage.Instance.SetBool("offer_valid", true);

		// Analytics - Event: App first start
		GameEvents.LogEvent("App-FirstStart");
		GAEvents.LogEvent(GAEvents.GAEventType.Gameplay, "App-FirstStart");

		// Save it all at once, and then initialize all our strings/structures.
		Save ();
	}

	/// <summary>
	/// Resets all the level information to defaults.  For testing purposes.
	/// </summary>
	public static void ResetLevelInfo()
	{
		foreach (LevelInfo level in ZoneManager.AllLevels)
		{
			LocalStorage.Instance.SetString (level.LevelNumberStr, new PlayerLevelInfo (level.LevelNumber).SerializedPlayerLevelInfo);
		}
	}

	/// <summary>
	/// This save method is usually used after the Initialize method to
	/// build configurations for the first time.
	/// </summary>
	public static void Save()
	{
		LocalStorage.Instance.Save ();
	}

	public static void ClearAll()
	{
		LocalStorage.Instance.DeleteAll ();
	}

	/// <summary>
	/// Updates the energy timers and schedules the energy notification
	/// when the application is suspending.
	/// </summary>
	public static void ApplicationOnSuspending()
	{
		// before we save for each of the timers, we also put a
		// notification.  We calculate the diff of the LastEnergyRefillTime,
		// which will tell us how many points we will be adding back.

		TimeSpan forTimeDiff = LastEnergyRefillTime.AddMinutes(TimeToRefill) - DateTime.Now;

		// Update energy points based on if the time elapsed is greater
		// than the personal designated refill time.
		if (forTimeDiff.TotalSeconds <= 0)
		{
			// Whole refill intervals elapsed past the first one, plus that first: 16 minutes
			// overdue at 7 per point gives 2 + 1 = 3.
			int energyPointsToAdd = (int)Math.Abs(forTimeDiff.TotalMinutes / TimeToRefill) + 1;
			CurrentEnergyPoints += energyPointsToAdd;

			// Advances by whole intervals so partial progress toward the next point is kept.
			LastEnergyRefillTime = LastEnergyRefillTime.AddMinutes(energyPointsToAdd * TimeToRefill);

			// Safeguards against last energy refill time needing to be overridden.
			if (CurrentEnergyPoints >= MaxEnergyPoints)
			{
				// At or above max, excess points are clipped and the refill clock restarts from
				// now.
				LastEnergyRefillTime = DateTime.Now;
				CurrentEnergyPoints = MaxEnergyPoints;
			}
		}

		// Check if we need to schedule a new notification, and if we are
		// not at max energy points of course.
		if (CurrentEnergyPoints < MaxEnergyPoints)
		{
			string alertMessage = "Congratulations! Your energy is now full. Come and race!";
			int pointsToMax = MaxEnergyPoints - CurrentEnergyPoints;
			
			// Fires when the remaining points would all have refilled: 3 short at 7 minutes is 21
			// minutes after the last refill.
			DateTime alertTime = LastEnergyRefillTime.AddMinutes(TimeToRefill * pointsToMax);
			// Cancels the pending energy alert first so repeated suspends leave only one
			// scheduled.
			LocalNotificationManager.CancelNotification(alertMessage, LocalNotificationManager.NotificationType.EnergyNotification);
			LocalNotificationManager.ScheduleNotification(alertMessage, alertTime, LocalNotificationManager.NotificationType.EnergyNotification);
		}
	}

	/// <summary>
	/// Refills the energy to the maximum #.
	/// </summary>
	public static void RefillEnergy()
	{
		// Cost is read before energy is filled; reversing these lines would always charge 0 gems.
		// No check that enough gems exist.
		CurrentGems -= GemsRequiredToRefillEnergy;
		CurrentEnergyPoints = MaxEnergyPoints;
	}

	private static Tuple<string, int>[] GetTupleArray(string key)
	{
		String[] stringArray = LocalStorage.Instance.GetStringArray (key);
		// A missing key yields an empty array, so callers never get null from here.
		Tuple<string, int>[] tupleArray = new Tuple<string, int>[stringArray == null ? 0 : stringArray.Length];

		if (stringArray != null)
		{
			for (int i = 0; i < stringArray.Length; i++)
			{
				tupleArray[i] = Tuple<string, int>.GetCharacterFromString(stringArray[i]);
			}
		}

		return tupleArray;
	}

	private static void SetTupleArray(string key, Tuple<string, int>[] values)
	{
		// Each tuple is saved through its ToString, which GetCharacterFromString must be able to
		// parse back.
		LocalStorage.Instance.SetStringArray (key, Array.ConvertAll (values, t => t.ToString ()));
		MarkAsDirty ();
	}

	public static void Refresh()
	{
		// Only clears caches; stored values remain and are reloaded on next read.
		_CharactersOwnedTuple = null;
		_Coins = 0;
		_CurrentCharacterName = null;
		_CurrentEnergyPoints = 0;
		_CurrentGems = 0;
		_CurrentTrophies = 0;
		_IsAppRated = 0;
		_IsFirstTime = 0;
		_LastPlayedTime = 0;
		_LastEnergyRefillTime = 0;
		_LevelList = null;
		_Levels = null;
		_MaxEnergyPoints = 0;
		_MultiPlayerPrefab = null;
		_PlayerName = null;
		_SinglePlayerPrefab = null;
		_TimeToRefill = 0;
	}

	/// <summary>
	/// Generic Getting method for any int value.
	/// </summary>
	/// <returns>The get.</returns>
	/// <param name="key">Key.</param>
	/// <param name="currentValue">Current value.</param>
	private static int GenericGet(string key, ref int currentValue)
	{
		// Java-like static-field caching.
		if (0 >= currentValue)
		{
			// Get value
			currentValue = LocalStorage.Instance.GetInt(key);
		}

		return currentValue;
	}

	/// <summary>
	/// Generic Getting method for any float value.
	/// </summary>
	/// <returns>The get.</returns>
	/// <param name="key">Key.</param>
	/// <param name="currentValue">Current value.</param>
	private static float GenericGet(string key, ref float currentValue)
	{
		// Java-like static-field caching.
		if (0f == currentValue)
		{
			// Get value
			currentValue = LocalStorage.Instance.GetFloat(key);
		}
		
		return currentValue;
	}

	/// <summary>
	/// Generic Getting method for any class type.
	/// </summary>
	/// <returns>The getting.</returns>
	/// <param name="key">Key.</param>
	/// <param name="CurrentValue">Current value.</param>
	/// <typeparam name="T">The type be returned.</typeparam>
	private static T GenericGet<T>(string key, ref T currentValue, Func<string, T> getMethod) where T: class
	{
		if (null == currentValue)
		{
			currentValue = getMethod (key);
		}

		return currentValue;
	}

	/// <summary>
	/// Generic Setting method.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="newValue">New value.</param>
	/// <param name="currentValue">Current value.</param>
	/// <param name="setMethod">Set method.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	private static void GenericSet<T>(string key, T newValue, ref T currentValue, Action<string, T> setMethod)
	{
		// Cache and storage are both written before the dirty mark, so the timestamp follows the
		// stored value.
		currentValue = newValue;
		setMethod(key, newValue);

		// Mark as dirty
		MarkAsDirty();
	}
}
