/*
 * Wraps the game's web-service endpoints as static calls that return nothing and report back only
 * through a callback. Each public method turns its arguments into a JSON body, either by
 * SimpleJson from a dictionary or by string.Format with literal keys. It then hands
 * SendPOSTRequest or SendGETRequest to Coroutiner so the call runs as a Unity coroutine.
 * SendPOSTRequest URL-escapes the body, signs it with GetHashForPayload, wraps both in a
 * key/payload envelope and posts it to BASE_URL joined with an API_URL path. Callbacks receive the
 * response as UTF-8 text, or null when the device reports no network or the request fails.
 */
using UnityEngine;
using System.Collections;
using SimpleJson;
using System;
using System.Collections.Generic;
using System.Text;
public class JuneAPI
{
    /// <summary>
    /// Appended after an '&amp;' to every escaped POST body before hashing in GetHashForPayload, so
    /// each POST key depends on it; GET requests never use it. It is a mutable static field, so it
    /// can be reassigned at run time.
    /// </summary>
    public static string SECRET = "YOUR_API_SECRET";

    /// <summary>
    /// Endpoint paths relative to BASE_URL; the request methods pass them as subUrl, and the send
    /// methods join them to BASE_URL with a '/' between.
    /// </summary>
    public class API_URL
    {
        /// <summary>
        /// Public static and not readonly, so it can be reassigned at run time, and every request
        /// built after that goes to the new host.
        /// </summary>
        public static string BASE_URL = "https://gameapi.example/";

        public const string PurchaseAdd = "Purchase/Add";
        public const string PurchaseAddRange = "Purchase/AddRange";
        public const string SettingsDetailStats = "Settings/DetailStats";
        public const string SettingsGetLatestVersion = "Settings/GetLatestVersion";
        public const string SettingsGetAdProvider = "Settings/GetAdProvider";
        public const string PlayerLeaderboard = "Player/Leaderboard";
        public const string PlayerSavePlayerStats = "Player/SavePlayerStats";
        public const string PlayerCheckFacebookToken = "Player/CheckFacebookToken";
        public const string PlayerGetFriendsPlayingForRequest = "Player/GetFriendsPlayingForRequest";
        public const string PlayerGetGiftPrompts = "Player/GetGiftPrompts";
        public const string PlayerGetGiftsForPlayer = "Player/GetGiftsForPlayer";
        public const string PlayerSync = "Player/Sync";
        /// <summary>
        /// Unlike its neighbours, this constant name has no Player prefix, yet it points at a
        /// Player path; SyncProfileAndLevels posts here.
        /// </summary>
        public const string SyncProfileAndLevels = "Player/SyncProfileAndLevels";
        /// <summary>
        /// Within this class, only the obsolete PlayerGetInfoIfExists posts to this path.
        /// </summary>
        public const string PlayerGetInfoIfExists = "Player/GetInfoIfExists";
        public const string PlayerGetFriendsInZone = "Player/GetFriendsInZone";
        public const string PlayerGetFriendTimesForLevel = "Player/GetFriendTimesForLevel";
        public const string PlayerUpdateAccessToken = "Player/UpdateAccessToken";
        /// <summary>
        /// Within this class, only UpdatePermissions references this path, and that method is
        /// marked obsolete as an error.
        /// </summary>
        public const string PlayerUpdatePermissions = "Player/UpdatePermissions";
        public const string GiftAccept = "Gift/Accept";
        public const string GiftSend = "Gift/Send";
        public const string GiftRequest = "Gift/Request";
    }

    /// <summary>
    /// Short JSON key names grouped by record kind. The request methods below write the same
    /// strings inline instead of reading these constants, so changing a key here does not change
    /// those payloads.
    /// </summary>
    public class Fields
    {
        /// <summary>
        /// Keys for a race result; DeviceId and FacebookId use the same strings, di and fbid, as
        /// the Player keys.
        /// </summary>
        public class Race
        {
            public const string DeviceId = "di";
            public const string FacebookId = "fbid";
            public const string RaceLevel = "rl";
            public const string ChallengesCompleted = "cc";
            public const string EndingPosition = "ep";
            public const string TrophiesWon = "tw";
            public const string CoinsWon = "cw";
            /// <summary>
            /// CoinDetails names a nested object whose keys are listed in CoinDetailsFields.
            /// </summary>
            public const string CoinDetails = "cd";
            public const string GamesWon = "gw";
            public const string Gems = "gm";
            public const string Coins = "cn";
            public const string Trophies = "tr";
            public const string Timestamp = "ts";

            public struct CoinDetailsFields
            {
                public const string Hits = "ht";
                public const string PowerCollected = "pc";
                public const string Time = "tm";
                public const string Deaths = "dt";
                public const string OpponentsHit = "oh";
            }
        }

        /// <summary>
        /// Keys for a player record; the token and device keys (fbtk, apns, gcm, adp, di, pl) are
        /// the same literals PlayerSync writes.
        /// </summary>
        public class Player
        {
            public const string FacebookId = "fbid";
            public const string FacebookToken = "fbtk";
            public const string APNSToken = "apns";
            public const string GCMToken = "gcm";
            public const string ADPToken = "adp";
            public const string DeviceId = "di";
            public const string Name = "nm";
            public const string FirstName = "fn";
            public const string LastName = "ln";
            public const string Location = "loc";
            public const string Gender = "gen";
            public const string Email = "em";
            public const string TimeZone = "tz";
            public const string Locale = "lcl";
            public const string FriendsPlaying = "fp";
            public const string FacebookPermissions = "fbpr";
            public const string CanPostOnFacebook = "cpfb";
            /// <summary>
            /// Stats names a nested object keyed by StatsFields. Those keys are mostly long
            /// snake_case names, the same as PlayerSync and PlayerSavePlayerStats send, such as
            /// coins and current_trophies.
            /// </summary>
            public const string Stats = "stats";
            public const string LastGiftSentOn = "gsts";
            public const string LastGiftAcceptedOn = "gats";
            public const string Platform = "pl";

            /// <summary>
            /// Inside a friends-playing entry, the name and id keys are n and f, not the nm and
            /// fbid used at the Player level, so an entry must be read with these keys.
            /// </summary>
            public struct FriendsPlayingFields
            {
                public const string Name = "n";
                public const string FacebookId = "f";
                public const string IgnoreFromGiftsTimestamp = "igts";
            }



            public struct StatsFields
            {
                public const string CharactersOwned = "characters_owned";
                public const string Coins = "coins";
                public const string Name = "name";
                /// <summary>
                /// This is the only key written in PascalCase; JSON keys match case-sensitively, so
                /// current_zone_index would not find it.
                /// </summary>
                public const string CurrentZoneIndex = "CurrentZoneIndex";
                public const string CurrentTrophies = "current_trophies";
                public const string IsFirstTime = "is_first_time";

                public const string TimeToRefill = "time_to_refill";
                public const string MaxEnergyPoints = "max_energy_points";
                public const string CurrentEnergyPoints = "current_energy_points";

                /// <summary>
                /// hl and hz are short keys, unlike the long names of the other stats keys.
                /// </summary>
                public const string HighestLevel = "hl";
                public const string HighestZone = "hz";
                public const string IsRatedApp = "is_rated_app";
                public const string FirstPlayedTime = "first_played_time";
                public const string LastPlayedTime = "last_played_time";
                public const string CurrentCharacter = "current_character";
                public const string CurrentGems = "current_gems";
            }
        }

        /// <summary>
        /// Keys of a sent gift. sfid, rfid, sid, snm, gt, ga and ps are shared with GiftRequest,
        /// while ir, gc, sts and cts appear only here.
        /// </summary>
        public struct Gift
        {
            public const string SenderFacebookId = "sfid";
            public const string ReceiverFacebookId = "rfid";
            public const string SearchId = "sid";
            public const string SenderName = "snm";
            public const string GiftType = "gt";
            public const string GiftAmount = "ga";
            public const string IsRequested = "ir";
            public const string GiftClaimed = "gc";
            public const string SentTimestamp = "sts";
            public const string ClaimedTimestamp = "cts";
            public const string IsPushSent = "ps";
        }

        /// <summary>
        /// Shares the common gift keys with Gift, but uses rs and rts where Gift has its claim and
        /// sent-time fields.
        /// </summary>
        public struct GiftRequest
        {
            public const string SenderFacebookId = "sfid";
            public const string ReceiverFacebookId = "rfid";
            public const string SearchId = "sid";
            public const string SenderName = "snm";
            public const string GiftType = "gt";
            public const string GiftAmount = "ga";
            public const string RequestSent = "rs";
            public const string RequestedTimestamp = "rts";
            public const string IsPushSent = "ps";
        }
    }

    /// <summary>
    /// Maps each AppEvent to a dictionary with the six keys PurchaseAdd writes by hand and keeps
    /// input order, so SimpleJson emits a JSON array of objects; an empty list gives an empty
    /// array.
    /// </summary>
    private static IList<object> SerializeEventsInfo(IList<AppEvent> events)
    {
        var requestList = new List<object>();
        foreach (var info in events)
        {
            // Values keep their AppEvent types and SimpleJson chooses the quoting for each, unlike
            // PurchaseAdd, where the quoting is fixed by the format string.
            requestList.Add(new Dictionary<string, object>()
                    {
                        { "cf", info.CurrencyFrom },
                        { "vf", info.ValueFrom },
                        { "ct", info.CurrencyTo },
                        { "vt", info.ValueTo },
                        { "ts", info.Timestamp },
                        { "nt", info.Note }
                    });
        }
        return requestList;
    }

    /// <summary>
    /// Batch form of PurchaseAdd: one POST carries di, fbid and a purchases array from
    /// SerializeEventsInfo, all serialized by SimpleJson so string values are escaped rather than
    /// pasted in.
    /// </summary>
    public static void PurchaseAddRange(string fbId, string deviceId, IList<AppEvent> events, Action<string> callback)
    {
        var requestDictionary = new Dictionary<string, object>();
        requestDictionary.Add("di", deviceId);
        requestDictionary.Add("fbid", fbId);
        requestDictionary.Add("purchases", SerializeEventsInfo(events));

        // The full serialized body, device id included, goes to the log before sending.
        var json = SimpleJson.SimpleJson.SerializeObject(requestDictionary);
        Util.Log("[JuneAPI] PurchaseAddRange - " + json);
        Coroutiner.StartCoroutine(SendPOSTRequest(API_URL.PurchaseAddRange, json, (string responseStr) =>
            {
                Util.Log("[JuneAPI] PurchaseAddRange Response - " + responseStr);
                // callback may be null; the request is still sent and its response is only logged.
                // Every callback-taking method below follows this pattern.
                if (callback != null)
                    callback(responseStr);
            }));
    }

    /// <summary>
    /// string.Format builds the body, with doubled braces producing the outer { and }. fbid, di,
    /// cf, ct and nt values go inside quotes, while fromValue, toValue and timestamp are inserted
    /// bare and must already be JSON literals. For example, fromValue 100 and timestamp 1500 give
    /// "vf":100 and "ts":1500.
    /// </summary>
    public static void PurchaseAdd(string fbId, string deviceId, string currencyFrom, string fromValue, string currencyTo, string toValue, string timestamp, string note, Action<string> callback)
    {
        //		<summary>
        //		{ "fbid":"", "di":"", "cf":"", "vf":"", "ct":"", "vt":"" }
        //		</summary>
        var json = string.Format("{{ \"{0}\":\"{1}\", \"{2}\":\"{3}\", \"{4}\":\"{5}\", \"{6}\":{7}, \"{8}\":\"{9}\", \"{10}\":{11}, \"{12}\":{13}, \"{14}\":\"{15}\" }}", "fbid", fbId, "di", deviceId, "cf", currencyFrom, "vf", fromValue, "ct", currencyTo, "vt", toValue, "ts", timestamp, "nt", note);
        Util.Log("[JuneAPI] PurchaseAdd");
        Coroutiner.StartCoroutine(SendPOSTRequest(API_URL.PurchaseAdd, json, (string responseStr) =>
            {
                Util.Log("[JuneAPI] PurchaseAdd Response - " + responseStr);
                if (callback != null)
                    callback(responseStr);
            }));
    }

    /// <summary>
    /// Posts only fbid. Every fbId this class places with string.Format goes between quotes
    /// unescaped, so it must not contain a quote or backslash.
    /// </summary>
    public static void PlayerCheckFacebookToken(string fbId, Action<string> callback)
    {
        var json = string.Format("{{ \"{0}\":\"{1}\" }}", "fbid", fbId);
        Util.Log("[JuneAPI] PlayerCheckFacebookToken");
        Coroutiner.StartCoroutine(SendPOSTRequest(API_URL.PlayerCheckFacebookToken, json, (string responseStr) =>
            {
                Util.Log("[JuneAPI] PlayerCheckFacebookToken Response - " + responseStr);
                if (callback != null)
                    callback(responseStr);
            }));
    }

    /// <summary>
    /// GET calls carry no body, so they skip escaping and the SECRET-based key; the callback gets
    /// the raw response text or null.
    /// </summary>
    public static void SettingsDetailStats(Action<string> callback)
    {
        Util.Log("[JuneAPI] SettingsDetailStats");
        Coroutiner.StartCoroutine(SendGETRequest(API_URL.SettingsDetailStats, (string responseStr) =>
            {
                Util.Log("[JuneAPI] SettingsDetailStats Response - " + responseStr);
                if (callback != null)
                    callback(responseStr);
            }));
    }

    /// <summary>
    /// Same GET flow as SettingsDetailStats, aimed at the latest-version path.
    /// </summary>
    public static void SettingsGetLatestVersion(Action<string> callback)
    {
        Util.Log("[JuneAPI] SettingsGetLatestVersion");
        Coroutiner.StartCoroutine(SendGETRequest(API_URL.SettingsGetLatestVersion, (string responseStr) =>
            {
                Util.Log("[JuneAPI] SettingsGetLatestVersion Response - " + responseStr);
                if (callback != null)
                    callback(responseStr);
            }));
    }

    /// <summary>
    /// Sends the platform under pl, the same key PlayerSync and SyncProfileAndLevels use for it.
    /// </summary>
    public static void SettingsGetAdProvider(string platform, Action<string> callback)
    {
        var json = string.Format("{{ \"{0}\":\"{1}\" }}", "pl", platform);
        Util.Log("[JuneAPI] SettingsGetAdProvider");
        Coroutiner.StartCoroutine(SendPOSTRequest(API_URL.SettingsGetAdProvider, json, (string responseStr) =>
            {
                Util.Log("[JuneAPI] SettingsGetAdProvider Response - " + responseStr);
                if (callback != null)
                    callback(responseStr);
            }));
    }

    /// <summary>
    /// Single-field POST carrying fbid; the response text goes to the callback unparsed.
    /// </summary>
    public static void PlayerGetFriendsPlayingForRequest(string fbId, Action<string> callback)
    {
        var json = string.Format("{{ \"{0}\":\"{1}\" }}", "fbid", fbId);
        Util.Log("[JuneAPI] PlayerGetFriendsPlayingForRequest fbId:" + fbId);
        Coroutiner.StartCoroutine(SendPOSTRequest(API_URL.PlayerGetFriendsPlayingForRequest, json, (string responseStr) =>
            {
                Util.Log("[JuneAPI] PlayerGetFriendsPlayingForRequest Response - " + responseStr);
                if (callback != null)
                    callback(responseStr);
            }));
    }

    /// <summary>
    /// Same single-fbid body as PlayerGetFriendsPlayingForRequest, posted to the gift-prompts path.
    /// </summary>
    public static void PlayerGetGiftPrompts(string fbId, Action<string> callback)
    {
        var json = string.Format("{{ \"{0}\":\"{1}\" }}", "fbid", fbId);
        Util.Log("[JuneAPI] PlayerGetGiftPrompts fbId:" + fbId);
        Coroutiner.StartCoroutine(SendPOSTRequest(API_URL.PlayerGetGiftPrompts, json, (string responseStr) =>
            {
                Util.Log("[JuneAPI] PlayerGetGiftPrompts Response - " + responseStr);
                if (callback != null)
                    callback(responseStr);
            }));
    }

    /// <summary>
    /// Same single-fbid body again, posted to the gifts-for-player path.
    /// </summary>
    public static void PlayerGetGiftsForPlayer(string fbId, Action<string> callback)
    {
        var json = string.Format("{{ \"{0}\":\"{1}\" }}", "fbid", fbId);
        Util.Log("[JuneAPI] PlayerGetGiftsForPlayer fbId:" + fbId);
        Coroutiner.StartCoroutine(SendPOSTRequest(API_URL.PlayerGetGiftsForPlayer, json, (string responseStr) =>
            {
                Util.Log("[JuneAPI] PlayerGetGiftsForPlayer Response" + responseStr);
                if (callback != null)
                    callback(responseStr);
            }));
    }

    /// <summary>
    /// Reports one level result plus current totals. Placeholders bind by position, so currentGems,
    /// though an early parameter, lands last under current_gems, and only fbid is quoted. time uses
    /// InvariantCulture so 12.5 is written 12.5 even under a comma locale. challengeStatus
    /// {true,false} becomes [1,0].
    /// </summary>
    public static void PlayerSavePlayerStats(string facebookId, int zoneNumber, int levelNumber, float time, bool[] challengeStatus, int timestamp, int currentGems, int currentCoins, int currentTrophies, int currentLevel, int currentZone, Action<string> callback)
    {
        Util.Log("[JuneAPI] PlayerSavePlayerStats");
        var json = string.Format("{{ \"{0}\":\"{1}\", \"{2}\":{3}, \"{4}\":{5}, \"{6}\":{7}, \"{8}\":{9}, \"{10}\":{11}, \"{12}\":{13}, \"{14}\":{15}, \"{16}\":{17}, \"{18}\":{19}, \"{20}\":{21} }}",
            "fbid", facebookId,
            "zn", zoneNumber,
            "lv", levelNumber,
            "time", time.ToString(System.Globalization.CultureInfo.InvariantCulture),
            "cc", ConvertBoolToJSONArray(challengeStatus),
            "ts", timestamp,
            "coins", currentCoins,
            "current_trophies", currentTrophies,
            "current_level", currentLevel,
            "current_zone", currentZone,
            "current_gems", currentGems);

        Coroutiner.StartCoroutine(SendPOSTRequest(API_URL.PlayerSavePlayerStats, json, (string responseStr) =>
            {
                Util.Log("[JuneAPI] PlayerSavePlayerStats Response" + responseStr);
                if (callback != null)
                    callback(responseStr);
            }));
    }

    /// <summary>
    /// Builds the profile snapshot as a dictionary so SimpleJson quotes and escapes the strings.
    /// charactersOwned is a string, so it is sent as a JSON string, not as an array.
    /// </summary>
    public static void PlayerSync(string deviceId, string fbId, string facebookToken, string apnsToken, string gcmToken, string adpToken, int currentGems, int currentCoins, int currentTrophies, int currentLevel, int currentZone, string currentCharacter, string charactersOwned, int lastPlayedTimestamp, string platform, Action<string> callback)
    {
        Util.Log("[JuneAPI] Sync - Generating Payload");
        var requestDictionary = new Dictionary<string, object>();
        requestDictionary.Add("di", deviceId);
        requestDictionary.Add("fbid", fbId);
        requestDictionary.Add("fbtk", facebookToken);
        requestDictionary.Add("apns", apnsToken);
        requestDictionary.Add("gcm", gcmToken);
        requestDictionary.Add("adp", adpToken);
        requestDictionary.Add("current_gems", currentGems);
        requestDictionary.Add("coins", currentCoins);
        requestDictionary.Add("current_trophies", currentTrophies);
        requestDictionary.Add("current_level", currentLevel);
        requestDictionary.Add("current_zone", currentZone);
        requestDictionary.Add("current_character", currentCharacter);
        requestDictionary.Add("characters_owned", charactersOwned);
        // lpts carries the last played time as an int, like the timestamp parameter of
        // PlayerSavePlayerStats.
        requestDictionary.Add("lpts", lastPlayedTimestamp);
        requestDictionary.Add("pl", platform);

        var json = SimpleJson.SimpleJson.SerializeObject(requestDictionary);
        Util.Log("[JuneAPI] PlayerSync Request fbId:" + fbId);
        Coroutiner.StartCoroutine(SendPOSTRequest(API_URL.PlayerSync, json, (string responseStr) =>
            {
                Util.Log("[JuneAPI] PlayerSync Response - " + responseStr);
                if (callback != null)
                    callback(responseStr);
            }));
    }

    /// <summary>
    /// Uses SimpleJson even for its single field, so fbId is escaped here, unlike the string.Format
    /// posts.
    /// </summary>
    public static void PlayerLeaderboard(string fbId, Action<string> callback)
    {
        Util.Log("[JuneAPI] PlayerLeaderboard - Generating Payload");
        var requestDictionary = new Dictionary<string, object>();
        requestDictionary.Add("fbid", fbId);

        var json = SimpleJson.SimpleJson.SerializeObject(requestDictionary);
        Util.Log("[JuneAPI] PlayerLeaderboard Request Payload : " + Environment.NewLine + json);
        Coroutiner.StartCoroutine(SendPOSTRequest(API_URL.PlayerLeaderboard, json, (string responseStr) =>
            {
                Util.Log("[JuneAPI] PlayerLeaderboard Response - " + responseStr);
                if (callback != null)
                    callback(responseStr);
            }));
    }

    /// <summary>
    /// Turns each LevelInfo into zn, lv, time and cc. cc is mapped from bools to ints, so it
    /// arrives as [1,0,...] in the same form PlayerSavePlayerStats sends, and SimpleJson formats
    /// time as a number.
    /// </summary>
    private static IList<object> SerializeLevelInfo(IList<LevelInfo> levels)
    {
        var requestList = new List<object>();
        foreach (var info in levels)
        {
            requestList.Add(new Dictionary<string, object>()
            {
                { "zn", info.Zone.Number },
                { "lv", info.LevelNumber },
                { "time", info.BestTime },
                { "cc", Array.ConvertAll(info.ChallengeStatus, b => b ? 1 : 0) }
            });
        }
        return requestList;
    }

    /// <summary>
    /// Carries the same profile keys as PlayerSync plus lvl_stats from SerializeLevelInfo and nick.
    /// Dictionary.Add throws on a duplicate key, so adding any key here twice fails before a
    /// request is sent.
    /// </summary>
    public static void SyncProfileAndLevels(string deviceId, string fbId, string facebookToken, string apnsToken, string gcmToken, string adpToken, int currentGems, int currentCoins, int currentTrophies, int currentLevel, int currentZone, string currentCharacter, string charactersOwned, int lastPlayedTimestamp, IList<LevelInfo> levels, string nickName, string platform, Action<string> callback)
    {
        Util.Log("[JuneAPI] SyncProfileAndLevels - Generating Payload");
        var requestDictionary = new Dictionary<string, object>();
        requestDictionary.Add("di", deviceId);
        requestDictionary.Add("fbid", fbId);
        requestDictionary.Add("fbtk", facebookToken);
        requestDictionary.Add("apns", apnsToken);
        requestDictionary.Add("gcm", gcmToken);
        requestDictionary.Add("adp", adpToken);
        requestDictionary.Add("lvl_stats", SerializeLevelInfo(levels));
        requestDictionary.Add("current_gems", currentGems);
        requestDictionary.Add("coins", currentCoins);
        requestDictionary.Add("current_trophies", currentTrophies);
        requestDictionary.Add("current_level", currentLevel);
        requestDictionary.Add("current_zone", currentZone);
        requestDictionary.Add("current_character", currentCharacter);
        requestDictionary.Add("characters_owned", charactersOwned);
        requestDictionary.Add("nick", nickName);
        requestDictionary.Add("lpts", lastPlayedTimestamp);
        requestDictionary.Add("pl", platform);
        var json = SimpleJson.SimpleJson.SerializeObject(requestDictionary);
        Util.Log("[JuneAPI] SyncProfileAndLevels Request fbId:" + fbId);
        Coroutiner.StartCoroutine(SendPOSTRequest(API_URL.SyncProfileAndLevels, json, (string responseStr) =>
            {
                Util.Log("[JuneAPI] SyncProfileAndLevels Response - " + responseStr);
                if (callback != null)
                    callback(responseStr);
            }));
    }

    /// <summary>
    /// Call sites still compile but get a warning; the body is the same single-fbid POST as the
    /// methods above.
    /// </summary>
    [Obsolete("Not required anymore as backup and fetching is done via S3.")]
    public static void PlayerGetInfoIfExists(string fbId, Action<string> callback)
    {
        var json = string.Format("{{ \"{0}\":\"{1}\" }}", "fbid", fbId);
        Util.Log("[JuneAPI] PlayerGetInfoIfExists " + fbId);
        Coroutiner.StartCoroutine(SendPOSTRequest(API_URL.PlayerGetInfoIfExists, json, (string responseStr) =>
            {
                Util.Log("[JuneAPI] PlayerGetInfoIfExists Response - " + responseStr);
                if (callback != null)
                    callback(responseStr);
            }));
    }

    /// <summary>
    /// zoneJson is inserted bare as the value of zones, so it must be a complete JSON value such as
    /// [1,2].
    /// </summary>
    public static void PlayerGetFriendsInZone(string fbId, string zoneJson, Action<string> callback)
    {
        var json = string.Format("{{ \"{0}\":\"{1}\", \"{2}\":{3} }}", "fbid", fbId, "zones", zoneJson);
        Util.Log("[JuneAPI] PlayerGetFriendsInZone Request fbId:" + fbId + ", zone:" + zoneJson);

        Coroutiner.StartCoroutine(SendPOSTRequest(API_URL.PlayerGetFriendsInZone, json, (string responseStr) =>
            {
                Util.Log("[JuneAPI] PlayerGetFriendsInZone Response - " + responseStr);
                if (callback != null)
                    callback(responseStr);
            }));
    }

    /// <summary>
    /// Uses the keys zone, level and current_time, not the zn and lv of PlayerSavePlayerStats.
    /// currentTime is formatted with InvariantCulture so the decimal point stays a dot.
    /// </summary>
    public static void GetFriendTimesForLevel(string fbId, int zoneNumber, int levelNumber, float currentTime, Action<string> callback)
    {
        var json = string.Format("{{ \"{0}\":\"{1}\", \"{2}\":{3}, \"{4}\":{5}, \"{6}\":{7} }}", "fbid", fbId, "zone", zoneNumber, "level", levelNumber, "current_time", currentTime.ToString(System.Globalization.CultureInfo.InvariantCulture));
        Util.Log("[JuneAPI] GetFriendTimesForLevel Request fbId:" + fbId + ", level:" + levelNumber);

        Coroutiner.StartCoroutine(SendPOSTRequest(API_URL.PlayerGetFriendTimesForLevel, json, (string responseStr) =>
            {
                Util.Log("[JuneAPI] GetFriendTimesForLevel Response - " + responseStr);
                if (callback != null)
                    callback(responseStr);
            }));
    }

    /// <summary>
    /// Takes no callback: the response, or null on failure, is only logged, so callers cannot learn
    /// whether the token update was accepted.
    /// </summary>
    public static void PlayerUpdateAccessToken(string fbId, string fbAccessToken)
    {
        var json = string.Format("{{ \"{0}\":\"{1}\", \"{2}\":\"{3}\" }}", "fbid", fbId, "fbtk", fbAccessToken);
        Util.Log("[JuneAPI] PlayerUpdateAccessToken Request fbId:" + fbId);
        Coroutiner.StartCoroutine(SendPOSTRequest(API_URL.PlayerUpdateAccessToken, json, (string response) =>
            {
                Util.Log("[JuneAPI] PlayerUpdateAccessToken Response - " + response);
            }));
    }

    /// <summary>
    /// The true argument turns any call to this method into a compile error.
    /// </summary>
    [Obsolete("Update Permission is currently not required.", true)]
    public static void UpdatePermissions(string fbId, string[] fbPermissions)
    {
        // Joining with "," and wrapping the result in [" and "] turns {a,b} into ["a","b"].
        var json = string.Format("{{ \"{0}\":\"{1}\", \"{2}\":[\"{3}\"] }}", "fbid", fbId, "fbpr", string.Join("\",\"", fbPermissions));
        Util.Log("[JuneAPI] UpdatePermissions Request fbId:" + fbId + ", Permissions:" + string.Join(",", fbPermissions));

        Coroutiner.StartCoroutine(SendPOSTRequest(API_URL.PlayerUpdatePermissions, json, (string responseStr) =>
            {
                Util.Log("[JuneAPI] UpdatePermissions Response - " + responseStr);
            }));
    }

    /// <summary>
    /// Builds the gifts array with the same join, so {x,y} gives ["x","y"], and an empty array
    /// gives [""], a list holding one empty string.
    /// </summary>
    public static void GiftAccept(string fbId, string[] giftMongoIds, Action<string> callback)
    {
        var json = string.Format("{{ \"{0}\":\"{1}\", \"{2}\":[\"{3}\"] }}", "fbid", fbId, "gifts", string.Join("\",\"", giftMongoIds));
        Util.Log("[JuneAPI] GiftAccept Request fbId:" + fbId + ", id:" + string.Join(",", giftMongoIds));

        Coroutiner.StartCoroutine(SendPOSTRequest(API_URL.GiftAccept, json, (string responseStr) =>
            {
                Util.Log("[JuneAPI] GiftAccept Response - " + responseStr);
                if (callback != null)
                    callback(responseStr);
            }));
    }

    /// <summary>
    /// giftsJson is inserted bare as gifts and must be a full JSON value. ignored_friends uses the
    /// same join as GiftAccept, but a null or empty array is handled separately and becomes [];
    /// {a,b} gives ["a","b"].
    /// </summary>
    public static void GiftSend(string fbId, string giftsJson, string[] ignoredFriends, Action<string> callback)
    {
        Util.Log("[JuneAPI] GiftSend Request fbId:" + fbId);
        var json = string.Format("{{ \"{0}\":\"{1}\", \"{2}\":{3}, \"{4}\":[{5}] }}", "fbid", fbId, "gifts", giftsJson, "ignored_friends", ignoredFriends != null && ignoredFriends.Length > 0 ? "\"" + string.Join("\",\"", ignoredFriends) + "\"" : string.Empty);
        Util.Log("[JuneAPI] GiftSend Request payload - " + json);

        Coroutiner.StartCoroutine(SendPOSTRequest(API_URL.GiftSend, json, (string responseStr) =>
            {
                Util.Log("[JuneAPI] GiftSend Response - " + responseStr);
                if (callback != null)
                    callback(responseStr);
            }));
    }

    /// <summary>
    /// requestsJson is inserted bare as the value of requests, so it must already be valid JSON.
    /// </summary>
    public static void GiftRequest(string fbId, string requestsJson, Action<string> callback)
    {
        var json = string.Format("{{ \"{0}\":\"{1}\", \"{2}\":{3} }}", "fbid", fbId, "requests", requestsJson);
        Util.Log("[JuneAPI] GiftRequest Response fbId:" + fbId + ", requests:" + requestsJson);

        Coroutiner.StartCoroutine(SendPOSTRequest(API_URL.GiftRequest, json, (string responseStr) =>
            {
                Util.Log("[JuneAPI] GiftRequest Response - " + responseStr);
                if (callback != null)
                    callback(responseStr);
            }));
    }

    /// <summary>
    /// Checks reachability first, but a reachable network does not guarantee the POST succeeds, so
    /// callers must handle null from either branch.
    /// </summary>
    public static IEnumerator SendPOSTRequest(string subUrl, string payload, Action<string> responseCallabck)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // EscapeURL percent-encodes the body, so its quotes cannot end the JSON string built
            // below; the escaped text, not the raw JSON, is both hashed and sent.
            var encodedPayload = WWW.EscapeURL(payload);
            // The key is computed over the escaped form, so any change to how the payload is
            // escaped changes every key.
            var key = GetHashForPayload(encodedPayload);
            // Envelope shape is {"key":digest,"payload":escaped body}; the original JSON travels
            // only inside payload.
            string jsonData = string.Format("{{ \"key\":\"{0}\", \"payload\":\"{1}\" }}", key, encodedPayload);
            var completeUrl = string.Format("{0}/{1}", API_URL.BASE_URL, subUrl);
            Util.Log("[JuneAPI] POST Request - " + completeUrl);
            // Yielding on the inner coroutine keeps this coroutine running until the POST
            // coroutine ends.
            yield return Coroutiner.StartCoroutine(Util.ExecutePostCommand(completeUrl, jsonData, (WWW www) =>
            {
                Util.Log("[JuneAPI] POST Response - " + www.url);
                // Null unless www exists, is done, has no error text and has bytes; otherwise the
                // bytes are decoded as UTF-8.
                var response = www != null && www.isDone && string.IsNullOrEmpty(www.error) && www.bytes != null ? Encoding.UTF8.GetString(www.bytes) : null;
                if (responseCallabck != null)
                    responseCallabck(response);
            }));
        }
        else
        {
            // Offline, the callback runs with null and no request is made, so it sees the same
            // value as a failed request.
            Util.Log("[JuneAPI] Internet Not Reachable - " + subUrl);
            if (responseCallabck != null)
            {
                responseCallabck(null);
            }
        }
    }

    /// <summary>
    /// Digest input is the escaped payload, an '&amp;', then SECRET; for payload p the input is
    /// p&amp;SECRET. Only POST bodies are signed.
    /// </summary>
    private static string GetHashForPayload(string encodedPayload)
    {
        return Util.SHA1Encode(encodedPayload + "&" + SECRET);
    }

    public static IEnumerator SendGETRequest(string url, Action<string> responseCallback)
    {
        var completeURL = string.Format("{0}/{1}", API_URL.BASE_URL, url);
        Util.Log("[JuneAPI] GET Request - " + completeURL);
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            yield return Coroutiner.StartCoroutine(Util.ExecuteGetCommand(completeURL, (WWW www) =>
            {
                Util.Log("[JuneAPI] GET Response - " + www.url);
                if (responseCallback != null)
                {
                    responseCallback(string.IsNullOrEmpty(www.error) && www.bytes != null ? Encoding.UTF8.GetString(www.bytes) : null);
                }
            }));
        }
        else
        {
            Util.Log("[JuneAPI] Internet Not Reachable - " + url);
            if (responseCallback != null)
            {
                responseCallback(null);
            }
        }
    }

    /// <summary>
    /// Takes a complete URL, not a path under BASE_URL, and sends it without BASE_URL.
    /// Uri.EscapeUriString encodes characters such as spaces as %20 but leaves reserved ones like ?
    /// &amp; / in place.
    /// </summary>
    public static IEnumerator SendGETRequestCustomUrl(string url, Action<string> responseCallback)
    {
        url = Uri.EscapeUriString(url);
        Util.Log("[JuneAPI] GET Request - " + url);
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            yield return Coroutiner.StartCoroutine(Util.ExecuteGetCommand(url, (WWW www) =>
            {
                Util.Log("[JuneAPI] GET Response - " + www.url);
                if (responseCallback != null)
                {
                    responseCallback(string.IsNullOrEmpty(www.error) && www.bytes != null ? Encoding.UTF8.GetString(www.bytes) : null);
                }
            }));
        }
        else
        {
            Util.Log("[JuneAPI] Internet Not Reachable - " + url);
            if (responseCallback != null)
            {
                responseCallback(null);
            }
        }
    }

    /// <summary>
    /// Builds a JSON array of 1 and 0 by concatenation. A comma is added only once str is
    /// non-empty, that is, before every element but the first. {true,false,true} gives [1,0,1], and
    /// an empty array gives [].
    /// </summary>
    private static string ConvertBoolToJSONArray(bool[] values)
    {
        string str = string.Empty;
        foreach (var val in values)
        {
            str += (string.IsNullOrEmpty(str) ? string.Empty : ",");
            str += (val == true ? "1" : "0");
        }
        return "[" + str + "]";
    }
}
