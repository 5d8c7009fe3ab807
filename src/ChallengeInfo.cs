/*
 * Represents a challenge read from XML. Its conditions are checked against a race's GameStats, and
 * on success the award goes into those stats, the name is appended to the stats' comma-separated
 * completed list, and a 1 is stored in LocalStorage under Id. IsCompleted reads that stored flag
 * back. IsRecentlyCompleted and Message are read-once values that reset when read.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using P31RestKit.Data.TinyDB;

public class ChallengeInfo
{
    /// <summary>
    /// Not serialized, so Level has to be assigned after loading and before Id, IsCompleted or
    /// UpdateStatus is used.
    /// </summary>
    [XmlIgnore]
    public LevelInfo Level;
    public string Name;
    public string Description;
    public string TypeOfChallenge;
    [XmlArray("Conditions")]
    public List<Condition> Conditions;
    public string AwardType;
    public int AwardValue;
    private bool _IsRecentlyCompleted = false;

    public string Id
    {
        get
        {
            // Example: zone "Polar", level "3" and name "Speedy" give "Polar_3_Speedy".
            return string.Format("{0}_{1}_{2}", Level.Zone.Name, Level.LevelNumberStr, Name);
        }
    }

    [XmlIgnore]
    public bool IsRecentlyCompleted
    {
        get
        {
            // Gives true once after a completion, then false until the next completion.
            if (_IsRecentlyCompleted)
            {
                _IsRecentlyCompleted = false;
                return true;
            }

            return false;
        }
    }

    [XmlIgnore]
    public bool IsCompleted
    {
        get
        {
            return GetChallengeStatus();
        }
    }

    private string _Message = string.Empty;
    public string Message
    {
        get
        {
            // An unfinished multi-race challenge is re-checked with null stats, against profile
            // totals only, to refresh its progress message; only a race's stats complete it.
            if (!IsCompleted && ("MultiRace" == TypeOfChallenge))
            {
                CheckStatus(null, out _Message);
            }
            // The message is cleared on read, so a second read returns empty unless the multi-race
            // refresh above sets it again.
            string message = _Message;
            _Message = string.Empty;
            return message;
        }
    }

    public bool UpdateStatus(GameStats stats)
    {
        bool isCompleted;

        isCompleted = CheckStatus(stats, out _Message);

        if (isCompleted)
        {
            // The award type is matched case-insensitively; an unknown type grants nothing, but
            // the challenge is still recorded as completed.
            switch (AwardType.ToUpper())
            {
                case "COIN":
                    stats.coins_earned_in_race += AwardValue;
                    break;
                case "GEM":
                    stats.gems_earned += AwardValue;
                    break;
                case "TROPHY":
                    stats.trophies_earned_in_challenges += AwardValue;
                    break;
            }

            // Whole names are compared, so a name held inside another completed name is still added.
            if (Array.IndexOf(stats.challenges_completed.Split(','), Name) < 0)
            {
                // Example: an empty list becomes "B", and "A" becomes "A,B".
                stats.challenges_completed = (stats.challenges_completed + (string.IsNullOrEmpty(stats.challenges_completed) ? string.Empty : ",") + Name);
            }

            SetChallengeStatus(true);
        }

        return isCompleted;
    }

    public bool CheckStatus(GameStats stats)
    {
        string message = string.Empty;
        return CheckStatus(stats, out message);
    }

    public bool CheckStatus(GameStats stats, out string message)
    {
        message = string.Empty;

        // All conditions must pass; the first one that fails ends the check, and its failure text
        // becomes the message. With no conditions the challenge passes and the message is
        // Description.
        foreach (var condition in Conditions)
        {
            if (!condition.CheckIfMatches(stats, out message))
            {
                return false;
            }
        }

        message = Description;
        return true;
    }

    private void SetChallengeStatus(bool status)
    {
        _IsRecentlyCompleted = status;
        // Stored as 1 or 0; GetChallengeStatus counts only 1 as completed.
        LocalStorage.Instance.SetInt(Id, (status ? 1 : 0));
    }

    private bool GetChallengeStatus()
    {
        if (LocalStorage.Instance.HasKey(Id))
        {
            return (LocalStorage.Instance.GetInt(Id) == 1);
        }
        return false;
    }
}
