/*
 * Holds one leaderboard record parsed from a SimpleJson dictionary with short keys;
 * GetLeaderboardFromJson turns a JSON array of such dictionaries into a list. Missing keys, or a
 * null dictionary, leave the field defaults. Row stays 0 until the caller sets it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Leaderboard
{
    public string FacebookId;
    public int Level;
    public int Zone;
    public double BestTime          =   0.0f;
    public bool[] ChallengesCount   =   null;
    public long Timestamp           =   0;
    public int Row                  =   0;

    public Leaderboard()
    {
       
    }

    public Leaderboard( IDictionary<string, object> leaderboard)
        : this()
    {
        if (null != leaderboard)
        {
            if (leaderboard.ContainsKey("fbid"))
            {
                FacebookId = leaderboard["fbid"] as string;
            }

            if (leaderboard.ContainsKey("lv"))
            {
                Level = Convert.ToInt32(leaderboard["lv"]);
            }

            if (leaderboard.ContainsKey("zn"))
            {
                Zone = Convert.ToInt32(leaderboard["zn"]);
            }

            if (leaderboard.ContainsKey("bt"))
            {
                BestTime = Convert.ToDouble(leaderboard["bt"]);
            }

            if (leaderboard.ContainsKey("cc"))
            {
                // cc must be a list whose elements are boxed longs, as SimpleJson gives for whole
                // numbers. Only 1 becomes true, e.g. [1,0,1] gives true, false, true.
                List<object> challengesCount = leaderboard["cc"] as List<object>;
                ChallengesCount = new bool[challengesCount.Count];
                int iCounter = 0;
                foreach (object oChallengeCount in challengesCount)
                {
                    ChallengesCount[iCounter++] = 1 == (long)oChallengeCount;
                }   
            }

            if (leaderboard.ContainsKey("ts"))
            {
                Timestamp = Convert.ToInt64(leaderboard["ts"]);
            }
        } 
    }

    public string FacebookPicture
    {
        get
        {
            return string.Format("https://graph.facebook.com/{0}/picture", FacebookId);
        }
    }

    public static List<Leaderboard> GetLeaderboardFromJson(List<object> leaderboardArray)
    {
        var results = new List<Leaderboard>();
        if (null != leaderboardArray)
        {
            foreach (object result in leaderboardArray)
            {
                // Each element must be a dictionary or the cast throws; a null array gives an
                // empty list.
                results.Add(new Leaderboard((IDictionary<string, object>)result));
            }
        }
        return results;
    }
} 
