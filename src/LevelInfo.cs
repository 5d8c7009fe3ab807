/*
 * Holds one level's settings as read from XML, plus values derived from them and progress kept in
 * LocalStorage. The AI level, AI character and trophy CSV strings are split on first read and
 * cached. The power distribution list is loaded from one of two resources depending on game mode.
 * Whether a level is unlocked depends on its zone, a stored flag and the previous level's best
 * position. SaveRaceStats records best time and position, adds to running stat totals, unlocks the
 * next level when earned and re-sorts the friends leaderboard, all under keys built from zone name
 * and level number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public class LevelInfo {
	[XmlIgnore]
    public GameObject CheckpointGameObject;

    /// <summary>
    /// Excluded from XML, yet GetKey, IsUnlocked and GemsToUnlock all dereference it, so it has to
    /// be assigned after loading.
    /// </summary>
    [XmlIgnore]
    public ZoneInfo Zone;

    public int LevelNumber;
    public string Name;
    public string MapName;

    public string AIAttributesResource;
    public string AILevelCSV;
    private string[] _AILevel;

    public string AICharacterCSV;
    private string[] _AICharacters;

    public string PowerDistributionResource;
    private List<PowerStruct> _PowerDistributionSP;
    private List<PowerStruct> _PowerDistributionMP;

    public string TrophiesAwardedCSV;
    private int[] _TrophiesAwarded;

    public int Sequence;
    public int EnergyRequired;
    public bool IsInitiallyUnlocked;
    public bool IsMultiplayerLevel;
    public int MinimumPositionToUnlock;

    [XmlArray("Challenges")]
    public List<ChallengeInfo> Challenges;

    public float ParRaceTime;
    public int CoinsPerPowerCollected;
    public int CoinsPerSecondsBelowPar;
    public int CoinsPerPowerHit;
    public int CoinsPerPowerHitBy;
    public int CoinsPerDeath;

    public List<FacebookFriend> Friends;

    [XmlIgnore]
    public string LevelNumberStr
    {
        // Pads to two digits: LevelNumber 7 gives "Level_07", while 123 gives "Level_123".
        get { return string.Format("Level_{0:00}", LevelNumber); }
    }

    [XmlIgnore]
    public CharacterAttribute AIAttributes
    {
        get { return CharacterAttributeManager.Attributes[AIAttributesResource]; }
    }

    [XmlIgnore]
    public string[] AILevel
    {
        get {
            // Split once and cached, so a later change to AILevelCSV is not picked up.
            if (_AILevel == null) {
                _AILevel = AILevelCSV.Split(',');
            }
            return _AILevel;
        }
    }

    [XmlIgnore]
    public string[] AICharacters
    {
        get {
            if (_AICharacters == null) {
                _AICharacters = AICharacterCSV.Split(',');
            }
            return _AICharacters;
        }
    }

    [XmlIgnore]
    public List<PowerStruct> PowerDistribution
    {
        get {
            // The mode is checked on every read, but each mode's list loads only once; multiplayer
            // ignores PowerDistributionResource and always uses a fixed resource name.
            if (GameManager.Instance.m_GameMode == GameMode.SinglePlayer) {
                if (_PowerDistributionSP == null) {
                    _PowerDistributionSP = Util.DeSerializeFromResource<List<PowerStruct>>(PowerDistributionResource);
                }
                return _PowerDistributionSP;
            }
            if (_PowerDistributionMP == null) {
                _PowerDistributionMP = Util.DeSerializeFromResource<List<PowerStruct>>("PowerDistributionAll");
            }
            return _PowerDistributionMP;
        }
    }

    [XmlIgnore]
    public int[] TrophiesAwarded
    {
        get {
            if (_TrophiesAwarded == null) {
                // For example, "1,2,3" gives {1, 2, 3}; an empty or non-numeric entry makes
                // Convert.ToInt32 throw FormatException.
                _TrophiesAwarded = Array.ConvertAll(TrophiesAwardedCSV.Split(','), Convert.ToInt32);
            }
            return _TrophiesAwarded;
        }
    }

    public bool HasCompletedPreviousLevel
    {
        get {
            // Clamped at 1, so LevelNumber 5 checks level 4 and LevelNumber 1 looks up level 1
            // itself. An unplayed previous level reports BestPosition int.MaxValue and never
            // passes.
            int previousLevel = Mathf.Max(LevelNumber - 1, 1);
            var previousLevelInfo = ZoneManager.GetLevelInfoByLevelNumber(previousLevel);
            return previousLevelInfo.IsUnlocked && previousLevelInfo.BestPosition <= MinimumPositionToUnlock;
        }
    }

    [XmlIgnore]
    public bool IsUnlocked
    {
        // Evaluated left to right: a locked zone keeps the level locked, and storage and the
        // previous level are consulted only when the level is not initially unlocked.
        get { return Zone.IsUnlocked && (IsInitiallyUnlocked || LevelManager.IsLevelUnlocked(Zone.Name, LevelNumber) || HasCompletedPreviousLevel); }
    }

    [XmlIgnore]
    public int ChallengesCount
    {
        get { return Challenges.Count; }
    }

    [XmlIgnore]
    public int ChallengesCompleted
    {
        get { return Challenges.Count(c => c.IsCompleted); }
    }

    [XmlIgnore]
    public bool[] ChallengeStatus
    {
        get {
            // Builds a new array on each call, in the same order as Challenges.
            bool[] status = new bool[Challenges.Count];
            for (int i = 0; i < Challenges.Count; i++) {
                status[i] = Challenges[i].IsCompleted;
            }
            return status;
        }
    }

    [XmlIgnore]
    public bool LastSyncStatus
    {
        get { return LocalStorage.Instance.GetBoolOrDefault(LevelManager.GetLevelKey("{0}_{1}_sync", this)); }
        set { LocalStorage.Instance.SetBool(LevelManager.GetLevelKey("{0}_{1}_sync", this), value); }
    }

    public int GemsToUnlock
    {
        // Every level in a zone has the same price; for example, zone 3 costs 30 gems.
        get { return Zone.Number * 10; }
    }

    #region Local Storage

    private string _LEVEL_UNLOCK_KEY
    {
        get { return string.Format("{0}_{1}_unlocked", Zone.Name, LevelNumber); }
    }

    public int PlayedCount
    {
        get { return LocalStorage.Instance.GetIntOrDefault(GetKey("{0}_{1}_count")); }
    }

    public float BestTime
    {
        // With no stored time, 120 seconds is reported instead.
        get { return LocalStorage.Instance.HasKey(GetKey("{0}_{1}_best_time")) ? LocalStorage.Instance.GetFloat(GetKey("{0}_{1}_best_time")) : 120f; }
    }

    public int BestPosition
    {
        get {
            // A stored 0 is read as "no position" and becomes int.MaxValue, so any "<=
            // MinimumPositionToUnlock" test fails until a race is saved.
            int position = LocalStorage.Instance.GetInt(GetKey("{0}_{1}_position"));
            return position != 0 ? position : int.MaxValue;
        }
    }

    public void SaveRaceStats(GameStats stats)
    {
        string key = string.Empty;
        key = GetKey("{0}_{1}_best_time");
        // Keeps the lower of the stored and new times: a stored 95.2 and a 98.0 run keep 95.2. The
        // first run is stored as it is.
        float time = LocalStorage.Instance.HasKey(key) ? Mathf.Min(stats.player_time, LocalStorage.Instance.GetFloat(key)) : stats.player_time;
        LocalStorage.Instance.SetFloat(key, time);

        key = GetKey("{0}_{1}_position");
        // A lower position number is better, so the minimum is kept: a stored 3 and a finish of 1
        // store 1.
        int position = LocalStorage.Instance.HasKey(key) ? Mathf.Min(stats.ending_pos, LocalStorage.Instance.GetInt(key)) : stats.ending_pos;
        LocalStorage.Instance.SetInt(key, position);

        // Each listed column is added to a running per-level total rather than overwritten.
        string[] values = new string[] {
            GameStats.COLUMNS.egg_collected,
            GameStats.COLUMNS.egg_hit,
            GameStats.COLUMNS.hit_by_egg,
            GameStats.COLUMNS.hit_by_portal,
            GameStats.COLUMNS.portal_hit,
            GameStats.COLUMNS.shield_deflections,
            GameStats.COLUMNS.punchbox_used,
            GameStats.COLUMNS.punchbox_hits,
            GameStats.COLUMNS.hit_by_punchbox,
            GameStats.COLUMNS.portal_total_distance,
            GameStats.COLUMNS.player_time,
            GameStats.COLUMNS.total_powers_collected,
            GameStats.COLUMNS.hit_by_timefreeze,
            GameStats.COLUMNS.num_of_deaths,
            GameStats.COLUMNS.speedrun_used
            
        };

        foreach (var value in values) {
            // GetKey formats the combined string, so any zone and level placeholders in the prefix
            // are filled in here.
            key = GetKey(LocalStorageKeys.LEVEL_FORMAT + value);
            IncrementStat(key, stats[value]);
        }

        // Runs after the position is saved, so the next level's HasCompletedPreviousLevel already
        // sees this race's result. The lookup uses stats.level_number, not this LevelNumber.
        var level = ZoneManager.GetLevelInfoByLevelNumber(stats.level_number + 1);
        if (level != null && !LevelManager.IsLevelUnlocked(level.Zone.Name, level.LevelNumber) && level.HasCompletedPreviousLevel) {
            LevelManager.SetLevelUnlocked(level.Zone.Name, level.LevelNumber, true);            
        }
        Util.Log("[LevelManager] Current Level Number : " + ZoneManager.CurrentLevelNumber);
        LocalStorage.Instance.SetInt("current_level", ZoneManager.CurrentLevelNumber);

        // The play count goes up by one for each saved race.
        LocalStorage.Instance.Increment(GetKey("{0}_{1}_count"));

        UpdateFriendsList();
    }

    private void UpdateFriendsList() {
        // Changes only the in-memory Friends list; nothing in this method persists it.
        if (Friends != null && GameManager.Instance.Facebook.IsLoggedIn) {
            bool currentUserExists = false;
            foreach (var player in Friends) {
                if (player.IsCurrentPlayer) {
                    currentUserExists = true;
                    // BestTime already includes this race, because SaveRaceStats stored it before
                    // calling here.
                    player.BestTime = Math.Min(player.BestTime, BestTime);
                    player.ChallengesCompleted = ChallengeStatus;                    
                }
            }
            if (!currentUserExists) {
                Friends.Add(new FacebookFriend() {
                    UserId = GameManager.Instance.Facebook.UserId,
                    ZoneNumber = Zone.Number,
                    LevelNumber = LevelNumber,
                    BestTime = BestTime,
                    ChallengesCompleted = ChallengeStatus
                });
            }
            // Sorted by ascending time, so the fastest entry comes first.
            Friends.Sort((f1, f2) => { return f1.BestTime.CompareTo(f2.BestTime); });
        }
    }

    public string GetKey(string keyFormat)
    {
        // Every per-level key fills {0} with Zone.Name and {1} with LevelNumber, so
        // "{0}_{1}_count" becomes "Desert_4_count".
        return string.Format(keyFormat, Zone.Name, LevelNumber);
    }

    private void IncrementStat(string key, float value)
    {
        // Counts and times share one float total per column.
        LocalStorage.Instance.SetFloat(key, LocalStorage.Instance.GetFloat(key) + value);        
    }

    #endregion
}
