using System;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// One friend's row as the server sends it (friends playing, friends in a zone, friend times for a
/// level). LevelInfo.Friends makes this type part of the "Zones" XML schema, so it keeps a public
/// parameterless constructor and only XML-friendly public members.
/// </summary>
public class FacebookFriend
{
    public string UserId;
    public string Name;
    public int ZoneNumber;
    public int LevelNumber;
    public float BestTime;

    /// <summary>
    /// One flag per challenge of the level; never null, FriendListItem.ShowStars reads it as is.
    /// </summary>
    public bool[] ChallengesCompleted = new bool[0];

    public FacebookFriend()
    {
    }

    /// <summary>
    /// Keys as the server, Gift and Leaderboard name them: fbid for the id, nm for the name, zn,
    /// lv, bt and cc (a list of 0/1).
    /// </summary>
    public FacebookFriend(IDictionary<string, object> friend) : this()
    {
        if (friend != null)
        {
            if (friend.ContainsKey("fbid"))
            {
                UserId = Convert.ToString(friend["fbid"]);
            }

            if (friend.ContainsKey("nm"))
            {
                Name = friend["nm"] as string;
            }

            if (friend.ContainsKey("zn"))
            {
                ZoneNumber = Convert.ToInt32(friend["zn"]);
            }

            if (friend.ContainsKey("lv"))
            {
                LevelNumber = Convert.ToInt32(friend["lv"]);
            }

            if (friend.ContainsKey("bt"))
            {
                BestTime = Convert.ToSingle(friend["bt"]);
            }

            if (friend.ContainsKey("cc"))
            {
                List<object> challenges = friend["cc"] as List<object>;
                if (challenges != null)
                {
                    ChallengesCompleted = new bool[challenges.Count];
                    for (int i = 0; i < challenges.Count; i++)
                    {
                        ChallengesCompleted[i] = Convert.ToInt64(challenges[i]) == 1;
                    }
                }
            }
        }
    }

    [XmlIgnore]
    public string ImageURL
    {
        get
        {
            return string.Format("https://graph.facebook.com/{0}/picture", UserId);
        }
    }

    [XmlIgnore]
    public bool IsCurrentPlayer
    {
        get
        {
            return GameManager.Instance != null && GameManager.Instance.Facebook != null &&
                   GameManager.Instance.Facebook.IsLoggedIn && UserId == GameManager.Instance.Facebook.UserId;
        }
    }

    /// <summary>
    /// A null array gives an empty list; entries that are not JSON objects are skipped.
    /// </summary>
    public static List<FacebookFriend> GetFriendsFromJson(List<object> friendsArray)
    {
        List<FacebookFriend> friends = new List<FacebookFriend>();
        if (friendsArray != null)
        {
            foreach (object friend in friendsArray)
            {
                IDictionary<string, object> friendMap = friend as IDictionary<string, object>;
                if (friendMap != null)
                {
                    friends.Add(new FacebookFriend(friendMap));
                }
            }
        }
        return friends;
    }
}
