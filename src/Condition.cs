/*
 * Tests one challenge condition by summing the named GameStats columns and comparing the sum with
 * Value using Operator. A SingleRace challenge reads only this race's stats. Other types add the
 * profile totals for the challenge's level, plus this race's values when stats are given. On
 * failure, FailureResponse is formatted with the sum as {0}.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using P31RestKit.Data.TinyDB;

public class Condition
{
    public ChallengeInfo Challenge;
    public int Seq;
    [XmlElement("Property")]
    public string[] Property;
    public string Operator;
    public float Value;
    public string FailureResponse;

    public bool CheckIfMatches(GameStats stats, out string message)
    {
        message = string.Empty;
        bool match = false;
        float sum = 0.0f;
        foreach (var property in Property)
        {
            // ending_pos and player_time must be nonzero in this race's stats, so a check with
            // null stats fails on them.
            if (GameStats.COLUMNS.ending_pos == property)
            {
                if (stats == null || stats[property] == 0)
                {
                    return false;
                }
            }
            if (GameStats.COLUMNS.player_time == property)
            {
                if (stats == null || stats[property] == 0)
                {
                    return false;
                }
            }

            // The type is compared case-insensitively, and property names are trimmed of CR, LF
            // and spaces before lookup.
            if (("SingleRace".ToLower() == Challenge.TypeOfChallenge.ToLower()))
            {
                sum += stats[property.Trim('\r', '\n', ' ')];
            }
            else
            {
                sum += GameStats.GetMultiRaceColumnFromProfile(Challenge.Level, property.Trim('\r', '\n', ' '));
                if (stats != null)
                {
                    sum += stats[property.Trim('\r', '\n', ' ')];
                }
            }
        }

        // An unknown operator leaves match false. Example: "gte" with Value 3 and a sum of 2
        // fails, and a FailureResponse of "{0}/3" becomes "2/3".
        switch (Operator.ToLower())
        {
            case "eq":
                match = (sum == Value);
                break;
            case "ne":
                match = (sum != Value);
                break;
            case "gt":
                match = (sum > Value);
                break;
            case "gte":
                match = (sum >= Value);
                break;
            case "lt":
                match = (sum < Value);
                break;
            case "lte":
                match = (sum <= Value);
                break;
        }

        if (!match)
        {
            message = string.Format(FailureResponse, sum);
        }

        return match;
    }
}
