using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// The record of one racer in one race. AIManager creates one per racer when it spawns them, the
/// racers, their powers and EventsTracker count into it, GameManager writes the finishing
/// positions, and HandleGameOver turns the human's record into rewards once the podium is known.
/// Field names are the column names challenges name in the Zones data, so they stay lower case.
/// </summary>
public class GameStats
{
    /// <summary>
    /// One constant per column, equal to the field name, because the challenge data names its
    /// columns as text and the indexer looks them up by that text.
    /// </summary>
    public static class COLUMNS
    {
        public const string start_timestamp = "start_timestamp";
        public const string level_number = "level_number";
        public const string starting_pos = "starting_pos";
        public const string ending_pos = "ending_pos";
        public const string is_ai = "is_ai";
        public const string is_multiplayer = "is_multiplayer";
        public const string player_time = "player_time";
        public const string time_p1 = "time_p1";
        public const string time_p2 = "time_p2";
        public const string time_p3 = "time_p3";
        public const string time_p4 = "time_p4";

        public const string total_powers_collected = "total_powers_collected";
        public const string egg_collected = "egg_collected";
        public const string portal_collected = "portal_collected";
        public const string shield_collected = "shield_collected";
        public const string speedrun_collected = "speedrun_collected";
        public const string time_freeze_collected = "time_freeze_collected";
        public const string punchbox_collected = "punchbox_collected";

        public const string egg_used = "egg_used";
        public const string portal_used = "portal_used";
        public const string shield_used = "shield_used";
        public const string speedrun_used = "speedrun_used";
        public const string time_freeze_used = "time_freeze_used";
        public const string punchbox_used = "punchbox_used";

        public const string egg_hit = "egg_hit";
        public const string portal_hit = "portal_hit";
        public const string punchbox_hits = "punchbox_hits";
        public const string portal_total_distance = "portal_total_distance";
        public const string portal_min_distance = "portal_min_distance";
        public const string portal_max_distance = "portal_max_distance";

        public const string hit_by_egg = "hit_by_egg";
        public const string hit_by_portal = "hit_by_portal";
        public const string hit_by_punchbox = "hit_by_punchbox";
        public const string hit_by_timefreeze = "hit_by_timefreeze";
        public const string shield_deflections = "shield_deflections";

        public const string num_of_deaths = "num_of_deaths";
        public const string deaths_due_to_eggs = "deaths_due_to_eggs";
        public const string deaths_due_to_speedrun = "deaths_due_to_speedrun";
        public const string deaths_due_to_timefreeze = "deaths_due_to_timefreeze";

        public const string coins_earned_in_race = "coins_earned_in_race";
        public const string coins_earned_powers_collected = "coins_earned_powers_collected";
        public const string coins_earned_early_completion = "coins_earned_early_completion";
        public const string coins_earned_opponents_hit = "coins_earned_opponents_hit";
        public const string coins_earned_hit_by_opponents = "coins_earned_hit_by_opponents";
        public const string coins_earned_deaths = "coins_earned_deaths";
        public const string gems_earned = "gems_earned";
        public const string trophies_earned_in_challenges = "trophies_earned_in_challenges";
    }

    #region Race
    public Guid session_id;
    public long start_timestamp;
    public string zone_name;
    public string level_name;
    public string level_map;
    public int level_number;
    public string player_name;
    public string player_avatar;
    public string ai_level;
    public bool is_ai;
    public bool is_multiplayer;

    public int starting_pos;
    // 0 until the podium is known; it stays 0 for a racer who did not finish.
    public int ending_pos;
    public float player_time;
    public float time_p1;
    public float time_p2;
    public float time_p3;
    public float time_p4;
    // "name:position|" for every other racer.
    public string opponent_positions = string.Empty;
    #endregion

    #region Powers
    public int total_powers_collected;
    public int egg_collected;
    public int portal_collected;
    public int shield_collected;
    public int speedrun_collected;
    public int time_freeze_collected;
    public int punchbox_collected;

    public int egg_used;
    public int portal_used;
    public int shield_used;
    public int speedrun_used;
    public int time_freeze_used;
    public int punchbox_used;

    public int egg_hit;
    public int portal_hit;
    public int punchbox_hits;
    public float portal_total_distance;
    // Starts at the largest value because it is only ever lowered with Mathf.Min.
    public float portal_min_distance = float.MaxValue;
    public float portal_max_distance;

    public int hit_by_egg;
    public int hit_by_portal;
    public int hit_by_punchbox;
    public int hit_by_timefreeze;
    public int shield_deflections;
    #endregion

    #region Deaths
    public int num_of_deaths;
    public int deaths_due_to_eggs;
    public int deaths_due_to_speedrun;
    public int deaths_due_to_timefreeze;
    // Platform names of the deaths, "name|" each.
    public string death_positions = string.Empty;
    #endregion

    #region Rewards
    // The race total the results screen shows: the five parts below plus the coin awards of the
    // challenges completed in this race.
    public int coins_earned_in_race;
    public int coins_earned_powers_collected;
    public int coins_earned_early_completion;
    public int coins_earned_opponents_hit;
    public int coins_earned_hit_by_opponents;
    public int coins_earned_deaths;
    public int gems_earned;
    public int trophies_earned_in_challenges;
    // Comma separated names of the challenges completed in this race.
    public string challenges_completed = string.Empty;

    // The level's challenges, for the results screen.
    public List<ChallengeInfo> Challenges = new List<ChallengeInfo>();
    #endregion

    public GameStats(Guid sessionId)
    {
        session_id = sessionId;
    }

    /// <summary>
    /// The numeric value of the column with that name; a bool reads 1 or 0. A name that is not a
    /// numeric column reads 0.
    /// </summary>
    public float this[string column]
    {
        get
        {
            FieldInfo field = typeof(GameStats).GetField(column, BindingFlags.Public | BindingFlags.Instance);
            if (field == null)
            {
                Util.Log("[GameStats] Unknown column - " + column);
                return 0.0f;
            }

            object value = field.GetValue(this);
            if (value is int || value is long || value is float || value is bool)
            {
                return Convert.ToSingle(value);
            }

            Util.Log("[GameStats] Column is not numeric - " + column);
            return 0.0f;
        }
    }

    /// <summary>
    /// The running total of a column over the races saved on this level, as
    /// LevelInfo.SaveRaceStats adds them up.
    /// </summary>
    public static float GetMultiRaceColumnFromProfile(LevelInfo level, string column)
    {
        return LocalStorage.Instance.GetFloat(level.GetKey(LocalStorageKeys.LEVEL_FORMAT + column));
    }

    /// <summary>
    /// Called once per race when the podium is known. Only the human's record earns anything; the
    /// AI records are kept for the results screen.
    /// </summary>
    public static void HandleGameOver(List<GameStats> gameStats)
    {
        foreach (GameStats stats in gameStats)
        {
            if (stats == null || stats.is_ai)
                continue;

            LevelInfo level = ZoneManager.GetLevelInfoByLevelNumber(stats.level_number);
            if (level == null)
            {
                Util.Log("[GameStats] No level " + stats.level_number + " for " + stats.player_name);
                continue;
            }

            stats.CreditRace(level);
        }
    }

    private void CreditRace(LevelInfo level)
    {
        // Challenges are evaluated before the race is saved: multi-race conditions add this race
        // to the saved totals themselves, so saving first would count it twice. A challenge that
        // is already completed is skipped, or its award would be paid again.
        foreach (ChallengeInfo challenge in level.Challenges)
        {
            if (!challenge.IsCompleted && challenge.UpdateStatus(this))
            {
                Util.Log("[GameStats] Challenge completed - " + challenge.Name);
                Messenger.Broadcast<ChallengeInfo>("ChallengeCompleted", challenge);
            }
        }
        Challenges = level.Challenges;

        bool finished = ending_pos > 0;

        coins_earned_powers_collected = total_powers_collected * level.CoinsPerPowerCollected;
        // Whole seconds under the par time, for a finished race only.
        coins_earned_early_completion = 0;
        if (finished && player_time > 0 && player_time < level.ParRaceTime)
        {
            coins_earned_early_completion = (int)(level.ParRaceTime - player_time) * level.CoinsPerSecondsBelowPar;
        }
        coins_earned_opponents_hit = (egg_hit + portal_hit + punchbox_hits) * level.CoinsPerPowerHit;
        // Being hit and falling cost coins.
        coins_earned_hit_by_opponents = -(hit_by_egg + hit_by_portal + hit_by_punchbox + hit_by_timefreeze) * level.CoinsPerPowerHitBy;
        coins_earned_deaths = -num_of_deaths * level.CoinsPerDeath;

        // The challenge coin awards are already in coins_earned_in_race. A race never takes coins
        // away.
        coins_earned_in_race += coins_earned_powers_collected + coins_earned_early_completion + coins_earned_opponents_hit
            + coins_earned_hit_by_opponents + coins_earned_deaths;
        coins_earned_in_race = Mathf.Max(coins_earned_in_race, 0);

        // Position 0 means the racer did not finish: no trophies for the race itself.
        int trophiesForRace = 0;
        int[] trophiesAwarded = level.TrophiesAwarded;
        if (finished && ending_pos <= trophiesAwarded.Length)
        {
            trophiesForRace = trophiesAwarded[ending_pos - 1];
        }

        int previousTrophies = PlayerProfile.CurrentTrophies;
        int trophies = previousTrophies + trophiesForRace + trophies_earned_in_challenges;

        PlayerProfile.Coins += coins_earned_in_race;
        PlayerProfile.CurrentGems += gems_earned;
        PlayerProfile.CurrentTrophies = trophies;

        // Zones whose trophy count is reached for the first time are flagged for the map.
        foreach (ZoneInfo zone in ZoneManager.AllZones)
        {
            if (!zone.IsInitiallyUnlocked && previousTrophies < zone.TrophiesToUnlock && trophies >= zone.TrophiesToUnlock)
            {
                zone.SetIsRecentlyUnlocked();
            }
        }

        // Only a finished race is saved: SaveRaceStats keeps the lowest position and time, so a
        // position of 0 would wipe the best position and the cut-off time could pass for a best
        // time.
        if (finished)
        {
            level.SaveRaceStats(this);
        }

        PlayerProfile.Save();
    }
}
