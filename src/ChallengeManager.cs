/*
 * Totals ChallengesCompleted over every level in ZoneManager.AllLevels, recounting on every read
 * instead of caching.
 */
using UnityEngine;
using System.Xml.Serialization;
using P31RestKit.Data.TinyDB;

public class ChallengeManager
{
    public static int TotalChallengesCompleted
    {
        get
        {
            int total_challenges_completed = 0;
            foreach (var level in ZoneManager.AllLevels)
            {
                total_challenges_completed += level.ChallengesCompleted;
            }

            return total_challenges_completed;
        }
    }
}
