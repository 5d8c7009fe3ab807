/*
 * Holds the column names of an "events" table and builds the standard column list and matching
 * values for an insert from the current profile state. Both LogEvent overloads have empty bodies,
 * so logging an event does nothing.
 */
using System;
using UnityEngine;
using P31RestKit.Data.TinyDB;

public class EventManager
{
    private static readonly string TABLE_NAME = "events";

    public static class COLUMNS
    {
        public static readonly string id = "id";
        public static readonly string timestamp = "timestamp";
        public static readonly string event_type = "event_type";
        public static readonly string event_data = "event_data";

        public static readonly string player_character = "player_character";
        public static readonly string player_name = "player_name";
        public static readonly string player_trophies = "player_trophies";
        public static readonly string player_coins = "player_coins";
        public static readonly string player_gems = "player_gems";

        public static readonly string time_in_game = "time_in_game";
        public static readonly string current_level_number = "current_level_number";
    }

    /// <summary>
    /// Seven names, in the same order as the values below.
    /// </summary>
    private static string INSERT_STMT_STD_COLUMNS
    {
        get
        {
            return string.Format(
                "{0},{1},{2},{3},{4},{5},{6}",
                COLUMNS.player_character, COLUMNS.player_name, COLUMNS.player_trophies, COLUMNS.player_coins, COLUMNS.player_gems,
                COLUMNS.current_level_number, COLUMNS.time_in_game);
        }
    }

    private static string INSERT_STMT_STD_COLUMN_VALUES
    {
        get
        {
            // The two name fields are quoted and the numbers are bare; time_in_game is the seconds
            // since GameManager.LAST_ON_FOCUS_TIMESTAMP, rounded to a whole number.
            return string.Format(
                "'{0}','{1}',{2},{3},{4},{5},{6}",
                PlayerProfile.CurrentCharacterName, PlayerProfile.PlayerName, PlayerProfile.CurrentTrophies, PlayerProfile.Coins, PlayerProfile.CurrentGems,
                ZoneManager.CurrentLevelNumber, Convert.ToInt64((DateTime.Now - GameManager.LAST_ON_FOCUS_TIMESTAMP).TotalSeconds));
        }
    }

    public static void LogEvent(string eventType)
    {
    }

    public static void LogEvent(string eventType, string eventData)
    {
    }
}
