/*
 * Loads zone, level, challenge and condition data from the "Zones" resource once into a static
 * instance, links each child back to its parent, and answers progress queries over it. Zone
 * progress mixes trophy counts from PlayerProfile with per-zone keys in LocalStorage. Reaching
 * TrophiesToUnlock makes a zone unlocked, and a zone becomes playable when it is initially
 * unlocked, when its unlock timer runs out, or when the player pays gems. Friend lists are
 * attached to zones at runtime and are not serialized.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using System;
using System.Globalization;

public class ZoneManager
{
    /// <summary>
    /// A static field initializer, so loading runs before the static members first read it; if
    /// loading throws, every later static access fails with a type initialization error.
    /// </summary>
    private static ZoneManager _Instance = LoadZoneInfo();

    public List<ZoneInfo> Zones;

    /// <summary>
    /// Highest LevelNumber among unlocked levels, or 0 when none is unlocked; e.g. unlocked levels
    /// 1, 2 and 5 give 5 even if level 3 is locked.
    /// </summary>
    public static int CurrentLevelNumber
    {
        get
        {
            int levelNumber = 0;
            foreach (LevelInfo level in AllLevels)
            {
                if (level.IsUnlocked && level.LevelNumber > levelNumber)
                {
                    levelNumber = level.LevelNumber;
                }
            }
            return levelNumber;
        }
    }

    /// <summary>
    /// Highest Number among zones whose IsUnlocked is true, so a zone counts as soon as its
    /// trophies are reached, even if it is not yet playable.
    /// </summary>
    public static int CurrentZoneNumber
    {
        get
        {
            int zoneNumber = 0;
            foreach (ZoneInfo zone in AllZones)
            {
                if (zone.IsUnlocked && zone.Number > zoneNumber)
                {
                    zoneNumber = zone.Number;
                }
            }
            return zoneNumber;
        }
    }

    /// <summary>
    /// Recomputes CurrentZoneNumber inside the predicate, once for each zone it tests.
    /// </summary>
    public static ZoneInfo CurrentZone
    {
        get
        {
            return Util.FirstOrDefault(AllZones, z => z.Number == CurrentZoneNumber);
        }
    }

    public static List<ZoneInfo> AllZones
    {
        get
        {
            return _Instance.Zones;
        }
    }

    public static IEnumerable<LevelInfo> AllLevels
    {
        get
        {
            // Flattens levels lazily in zone order, then level-list order, so each enumeration
            // walks the current lists again.
            return  _Instance.Zones.SelectMany(z=>z.Levels);
        }
    }
    public static List<LevelInfo> MultiplayerLevels
    {
        get
        {
            return Util.FilterList ( AllLevels ,l => l.IsMultiplayerLevel == true);
        }
    }
    public static int TotalGamesPlayed
    {
        get
        {
            int count = 0;
            foreach (LevelInfo level in AllLevels)
            {
                count += level.PlayedCount;
            }
            return count;
        }
    }

    public static ZoneInfo GetZoneByName(string name)
    {
        return Util.FirstOrDefault(_Instance.Zones, z => z.Name == name);
    }

    public static ZoneManager LoadZoneInfo()
    {
        ZoneManager manager = Util.DeSerializeFromResource<ZoneManager>("Zones");
        // Each level gets its Zone, each challenge its Level and each condition its Challenge, so
        // lookups such as GetLevelByName can walk upward; conditions are sorted by ascending Seq,
        // e.g. Seq 3, 1, 2 becomes 1, 2, 3.
        manager.Zones.ForEach(zi =>
        {
            zi.Levels.ForEach(li =>
            {
                li.Zone = zi;
                li.Challenges.ForEach(ci =>
                {
                    ci.Level = li;
                    // Sort conditions
                    ci.Conditions.Sort((x, y) => x.Seq - y.Seq);
                    ci.Conditions.ForEach(c =>
                    {
                        c.Challenge = ci;
                    });
                });
            });
        });
        return manager;
    }

    public static LevelInfo GetLevelInfoByLevelNumber(int levelNumber)
    {
        return AllLevels.FirstOrDefault(l => l.LevelNumber == levelNumber);
    }

    public static LevelInfo GetLevelByName(string zoneName, string levelName)
    {
        return AllLevels.FirstOrDefault(l => l.Zone.Name == zoneName && l.Name == levelName);
    }

    public static ChallengeInfo GetChallengeByName(int levelNumber, string challengeName)
    {
        LevelInfo selectedLevel = GetLevelInfoByLevelNumber(levelNumber);
        // The level number must exist: for an unknown one, selectedLevel is null and this
        // dereference throws.
        return selectedLevel.Challenges.FirstOrDefault(c => c.Name == challengeName);
    }

    public static void SetZoneIsPlayable(string zoneName, bool isPlayable)
    {
        // Writes the same key that ZoneInfo.IsPlayable reads, so a zone can be made playable by
        // name without its ZoneInfo.
        LocalStorage.Instance.SetInt(string.Format("{0}_is_playable", zoneName), isPlayable ? 1 : 0);
    }

    /// <summary>
    /// Only locked zones get a fresh list of the friends whose ZoneNumber matches; unlocked zones
    /// keep whatever list they already had.
    /// </summary>
    internal static void SetFriendsForZones(List<FacebookFriend> friends)
    {
        foreach (ZoneInfo zone in ZoneManager.AllZones)
        {
            if (!zone.IsUnlocked)
            {
                zone.Friends = new List<FacebookFriend>();
                foreach (FacebookFriend friend in friends)
                {
                    if (friend.ZoneNumber == zone.Number)
                    {
                        zone.Friends.Add(friend);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each list is cleared before it is dropped, so any other holder of the same list sees it
    /// empty too.
    /// </summary>
    internal static void ClearAllFriends()
    {
        foreach (ZoneInfo zone in ZoneManager.AllZones)
        {
            if (zone.Friends != null)
            {
                zone.Friends.Clear();
            }
            zone.Friends = null;
            foreach (LevelInfo level in zone.Levels)
            {
                if (level.Friends != null)
                {
                    level.Friends.Clear();
                }
                level.Friends = null;
            }
        }
    }
}

public class ZoneInfo
{
    public string Name;

    [XmlIgnore]
    public int Number
    {
        get
        {
            // The number comes from the name with "Zone" removed, e.g. "Zone3" gives 3; a name
            // that leaves non-digits makes int.Parse throw.
            return int.Parse(Name.Replace("Zone", string.Empty));
        }
    }


    public int TrophiesToUnlock;

    [XmlIgnore]
    public bool IsUnlocked
    {
        get
        {
            // Unlocked means the trophy threshold is met or the zone is already playable, and
            // playability itself may depend on the timer.
            return CanZoneBeUnlocked(PlayerProfile.CurrentTrophies) || IsPlayable;
        }
    }

    [XmlIgnore]
    public int TimeRemainingToPlay
    {
        get
        {
            // int.MaxValue means no timer is running. The value goes negative once the wait has
            // passed. Example: started 10:00:00 with SecondsToUnlock 3600, at 10:15:00 it gives
            // 2700. The timer runs only while the trophies reach the zone; IsUnlocked would ask
            // IsPlayable, which asks this again.
            int remainingSeconds = int.MaxValue;
            if (CanZoneBeUnlocked(PlayerProfile.CurrentTrophies) && UnlockTimestamp != DateTime.MinValue)
            {
                // The cast truncates toward zero, so 2700.9 seconds left gives 2700.
                remainingSeconds = (int)(UnlockTimestamp.AddSeconds(SecondsToUnlock) - DateTime.Now).TotalSeconds;
            }
            return remainingSeconds;
        }
    }

    public int SecondsToUnlock;

    private string _IS_PLAYABLE_KEY
    {
        get { return string.Format("{0}_is_playable", Name); }
    }

    [XmlIgnore]
    public bool IsPlayable
    {
        get
        {
            // Initially unlocked zones are playable without any storage lookup.
            bool isPlayable = IsInitiallyUnlocked;
            if (!isPlayable)
            {
                // A stored is_playable key wins over the timer whatever its value; otherwise an
                // expired timer is saved as 1, so later reads skip the timer.
                if (!LocalStorage.Instance.HasKey(_IS_PLAYABLE_KEY) &&
                    LocalStorage.Instance.HasKey(_UNLOCK_TIMESTAMP_KEY) &&
                    this.TimeRemainingToPlay <= 0)
                {
                    // if the unlock timestamp key exists, but is_playable key doesnt exist and unlock timer has expired
                    // set is_playable key to true and return true
                    LocalStorage.Instance.SetInt(_IS_PLAYABLE_KEY, 1);
                    isPlayable = true;
                }
                else
                {
                    isPlayable = LocalStorage.Instance.GetInt(_IS_PLAYABLE_KEY) == 1;
                }
            }
            return isPlayable;
        }
    }

    public bool IsInitiallyUnlocked;

    private string _UNLOCK_TIMESTAMP_KEY
    {
        get { return string.Format("{0}_unlock_timestamp", Name); }
    }

    [XmlIgnore]
    public DateTime UnlockTimestamp
    {
        get
        {
            string timestamp = LocalStorage.Instance.GetString(_UNLOCK_TIMESTAMP_KEY);
            // With no stored timestamp this gives DateTime.MinValue, which TimeRemainingToPlay
            // treats as no timer running.
            return !string.IsNullOrEmpty(timestamp) ? DateTime.Parse(timestamp, CultureInfo.InvariantCulture) : DateTime.MinValue;
        }
        private set
        {
            // Uses a 12-hour clock with an AM/PM designator, in the invariant culture so every
            // culture reads it back.
            string timestampStr = value.ToString("yyyy-MMM-dd hh:mm:ss tt", CultureInfo.InvariantCulture);
            LocalStorage.Instance.SetString(_UNLOCK_TIMESTAMP_KEY, timestampStr);

            PlayerProfile.MarkAsDirty();
        }
    }

    [XmlArray("Powers")]
    public List<PowerUnlocked> Powers;

    /// <summary>
    /// The gems required to enable the user to give gems or wait time in the UI.
    /// </summary>
    [XmlIgnore]
    public int GemsRequiredToUnlock
    {
        get
        {
            int gems = 0;
            if (!IsUnlocked)
            {
                // A locked zone prices only the missing trophies, e.g. 120 needed with 80 held
                // converts 40, while an unlocked but unplayable zone prices the full
                // SecondsToUnlock rather than the time left.
                gems = MonetaryExchange.Convert("Trophy", "Gems", TrophiesToUnlock - PlayerProfile.CurrentTrophies);
            }
            else if (!IsPlayable)
            {
                gems = MonetaryExchange.Convert("Time", "Gems", SecondsToUnlock);
            }
            return gems;
        }
    }

    /// <summary>
    /// Starting the timer deletes the recently-unlocked flag and stores the start time that
    /// TimeRemainingToPlay counts from.
    /// </summary>
    public void StartUnlocking(DateTime time)
    {
        LocalStorage.Instance.DeleteKey(_CAN_BE_UNLOCKED);
        this.UnlockTimestamp = time;
        PlayerProfile.MarkAsDirty();
    }

    public void UnlockImmediately()
    {
        // Gems are deducted before trophies or playability change, so every read of
        // GemsRequiredToUnlock up to the deduction sees the same price.
        if (PlayerProfile.CurrentGems >= GemsRequiredToUnlock)
        {
            if (!this.IsUnlocked)
            {
                AppEvent.SaveEvent("Gems", GemsRequiredToUnlock, "Trophy", TrophiesToUnlock, Util.CurrentUTCTimestamp, string.Empty);
            }
            else if (!this.IsPlayable)
            {
                AppEvent.SaveEvent("Gems", GemsRequiredToUnlock, "Time", TimeRemainingToPlay, Util.CurrentUTCTimestamp, string.Empty);
            }
            PlayerProfile.CurrentGems -= GemsRequiredToUnlock;

            if (!this.IsUnlocked)
            {
                // Trophies are set to the threshold rather than added, then this zone and every
                // lower-numbered zone are marked playable.
                PlayerProfile.CurrentTrophies = TrophiesToUnlock;
            }
            SetIsPlayable();
            foreach (ZoneInfo zone in ZoneManager.AllZones)
            {
                if (zone.Number < this.Number)
                {
                    zone.SetIsPlayable();
                }
            }
            AppEvent.SaveEvent("Trophy", TrophiesToUnlock, "Zone", Number, Util.CurrentUTCTimestamp, string.Format("Zone {0} unlocked", this.Number));
            PlayerProfile.MarkAsDirty();
            SocialManager.SyncAll(null);
        }
    }

    /// <summary>
    /// Key of the recently-unlocked flag: SetIsRecentlyUnlocked sets it, IsRecentlyUnlocked reads
    /// it and StartUnlocking deletes it.
    /// </summary>
    private string _CAN_BE_UNLOCKED
    {
        get { return string.Format("{0}_can_be_unlocked", Name); }
    }

    [XmlIgnore]
    public bool IsRecentlyUnlocked
    {
        get
        {
            return LocalStorage.Instance.GetBoolOrDefault(_CAN_BE_UNLOCKED);
        }
    }

    [XmlArray("Levels")]
    public List<LevelInfo> Levels;

    public LevelInfo GetLevelBySequence(int sequence)
    {
        return Levels.FirstOrDefault(li => li.Sequence == sequence);
    }

    public void SetIsRecentlyUnlocked()
    {
        LocalStorage.Instance.SetBool(_CAN_BE_UNLOCKED, true);
        // Also records this zone's Number under "current_zone".
        LocalStorage.Instance.SetInt("current_zone", Number);
        PlayerProfile.MarkAsDirty();
    }

    /// <summary>
    /// Returns if the zone can be unlocked using the trophy collected.
    /// </summary>
    /// <returns>Returns true if the zone can be unlocked</returns>
    public bool CanZoneBeUnlocked(int trophies)
    {
        // Initially unlocked zones pass whatever the trophy count is.
        return this.IsInitiallyUnlocked || trophies >= TrophiesToUnlock;
    }

    internal void SetIsPlayable()
    {
        LocalStorage.Instance.SetInt(_IS_PLAYABLE_KEY, 1);
    }

    public string Background;

    /// <summary>
    /// Filled at runtime by ZoneManager.SetFriendsForZones for locked zones and set to null by
    /// ClearAllFriends.
    /// </summary>
    [XmlIgnore]
    public List<FacebookFriend> Friends;

    public int MinimumCharacterLevel;
}

public class PowerUnlocked
{
    public string Name;

    public string Image;

    public string Description;
}
