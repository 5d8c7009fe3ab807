// Stand-in for the game's web server: what the server keeps (players with their last posted profile and level times;
// gifts sent and asked for; currency events) and the answer to each path of JuneAPI.API_URL. Plain storage and look-up;
// nothing reads the currency events back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    internal class Records
    {
        private class Player
        {
            public string Id;
            public string Token;
            /// <summary>
            /// The profile fields the client posted last (coins, current_zone, nick...), by key.
            /// </summary>
            public readonly JsonObject Profile = new JsonObject();
            /// <summary>
            /// Level rows { zn, lv, time, cc, ts } by "zone:level".
            /// </summary>
            public readonly Dictionary<string, JsonObject> Levels = new Dictionary<string, JsonObject>();
            /// <summary>
            /// Currency events { cf, vf, ct, vt, ts, nt } in the order posted.
            /// </summary>
            public readonly JsonArray Purchases = new JsonArray();

            public bool HasPlayed
            {
                get { return Profile.Count > 0 || Levels.Count > 0; }
            }

            public string Name
            {
                get
                {
                    string nick = Text(Profile["nick"]);
                    return string.IsNullOrEmpty(nick) ? Id : nick;
                }
            }
        }

        private class GiftRow
        {
            public string Id;
            public string From;
            public string To;
            public string Type;
            public long Amount;
            /// <summary>
            /// True for a request (From asks To for it), false for a gift (From sends it to To).
            /// </summary>
            public bool IsRequest;
            /// <summary>
            /// A gift accepted by its receiver, or a request its receiver answered or dismissed.
            /// </summary>
            public bool Closed;
            public long SentTimestamp;
        }

        private readonly Dictionary<string, Player> m_Players = new Dictionary<string, Player>();
        private readonly List<GiftRow> m_Gifts = new List<GiftRow>();
        private int m_NextGiftId = 1;

        /// <summary>
        /// The answer for a path of JuneAPI.API_URL, or null for an unknown path.
        /// </summary>
        public JsonObject Answer(string path, JsonObject request)
        {
            switch (path.ToLowerInvariant())
            {
                case "purchase/add": return AddPurchases(request, new JsonObject[] { request });
                case "purchase/addrange": return AddPurchases(request, Objects(request["purchases"]));
                case "settings/detailstats": return Ok("Settings").With("log_stats", 0);
                case "settings/getlatestversion": return Ok("Settings").With("latest_version", 0).With("force_update", false);
                case "settings/getadprovider": return Ok("Settings");
                case "player/leaderboard": return Leaderboard(request);
                case "player/saveplayerstats": return SavePlayerStats(request);
                case "player/checkfacebooktoken": return CheckFacebookToken(request);
                case "player/getfriendsplayingforrequest": return FriendsPlayingForRequest(request);
                case "player/getgiftprompts": return GiftList(request, true, "prompts");
                case "player/getgiftsforplayer": return GiftList(request, false, "gifts");
                case "player/sync": return Sync(request);
                case "player/syncprofileandlevels": return Sync(request);
                case "player/getinfoifexists": return InfoIfExists(request);
                case "player/getfriendsinzone": return FriendsInZone(request);
                case "player/getfriendtimesforlevel": return FriendTimesForLevel(request);
                case "player/updateaccesstoken": return UpdateAccessToken(request);
                case "player/updatepermissions": return UpdatePermissions(request);
                case "gift/accept": return GiftAccept(request);
                case "gift/send": return GiftSend(request);
                case "gift/request": return GiftRequest(request);
                default: return null;
            }
        }

        #region Answers

        /// <summary>
        /// Purchase/Add (one event in the request) and Purchase/AddRange (a list in "purchases"): keeps each event with
        /// the player, prints it and answers with the events kept ("purchases").
        /// </summary>
        private JsonObject AddPurchases(JsonObject request, IEnumerable<JsonObject> events)
        {
            Player player = Writer(request);
            JsonArray stored = new JsonArray();
            foreach (JsonObject posted in player == null ? Enumerable.Empty<JsonObject>() : events)
            {
                JsonObject purchase = new JsonObject();
                foreach (string key in new string[] { "cf", "vf", "ct", "vt", "ts", "nt" })
                {
                    purchase[key] = Clone(posted[key]);
                }
                player.Purchases.Add(purchase);
                stored.Add(purchase.DeepClone());
                Console.WriteLine("[GameServer] Purchase of " + player.Id + " stored: " + purchase.ToJsonString());
            }
            return Ok(stored.Count + " purchases stored").With("purchases", stored);
        }

        private JsonObject SavePlayerStats(JsonObject request)
        {
            Player player = Writer(request);
            if (player != null)
            {
                StoreLevel(player, request, request["ts"]);
                foreach (string key in new string[] { "coins", "current_trophies", "current_level", "current_zone", "current_gems" })
                {
                    if (request.ContainsKey(key))
                    {
                        player.Profile[key] = Clone(request[key]);
                    }
                }
            }
            return Ok("Stats saved");
        }

        /// <summary>
        /// Player/Sync and Player/SyncProfileAndLevels: keeps every posted profile field, the token and each level row.
        /// </summary>
        private JsonObject Sync(JsonObject request)
        {
            Player player = Writer(request);
            if (player != null)
            {
                foreach (var pair in request)
                {
                    if (pair.Key == "fbid" || pair.Key == "fbtk" || pair.Key == "lvl_stats")
                    {
                        continue;
                    }
                    player.Profile[pair.Key] = Clone(pair.Value);
                }
                string token = Text(request["fbtk"]);
                if (!string.IsNullOrEmpty(token))
                {
                    player.Token = token;
                }
                JsonArray levels = request["lvl_stats"] as JsonArray;
                if (levels != null)
                {
                    foreach (JsonNode level in levels)
                    {
                        JsonObject row = level as JsonObject;
                        if (row != null)
                        {
                            StoreLevel(player, row, request["lpts"]);
                        }
                    }
                }
            }
            return Ok("Synced");
        }

        private JsonObject CheckFacebookToken(JsonObject request)
        {
            Player player = Find(request["fbid"]);
            bool valid = player != null && !string.IsNullOrEmpty(player.Token);
            return Ok(valid ? "Token on record" : "No token on record").With("fbtk_is_valid", valid);
        }

        private JsonObject UpdateAccessToken(JsonObject request)
        {
            Player player = Writer(request);
            if (player != null)
            {
                player.Token = Text(request["fbtk"]);
            }
            return Ok("Token updated");
        }

        private JsonObject UpdatePermissions(JsonObject request)
        {
            Player player = Writer(request);
            if (player != null)
            {
                player.Profile["fbpr"] = Clone(request["fbpr"]);
            }
            return Ok("Permissions updated");
        }

        /// <summary>
        /// "stats" holds the player's stored profile fields and its level rows (lvl_stats); absent when the server has
        /// no profile for the account.
        /// </summary>
        private JsonObject InfoIfExists(JsonObject request)
        {
            Player player = Find(request["fbid"]);
            if (player == null || player.Profile.Count == 0)
            {
                return Ok("No profile");
            }
            JsonObject stats = (JsonObject)player.Profile.DeepClone();
            JsonArray levels = new JsonArray();
            foreach (JsonObject row in player.Levels.Values)
            {
                levels.Add(row.DeepClone());
            }
            stats["lvl_stats"] = levels;
            return Ok("Profile found").With("stats", stats);
        }

        /// <summary>
        /// Every other player the server knows, as { fbid, nm }.
        /// </summary>
        private JsonObject FriendsPlayingForRequest(JsonObject request)
        {
            string id = Text(request["fbid"]);
            JsonArray friends = new JsonArray();
            foreach (Player player in Friends(id))
            {
                friends.Add(new JsonObject() { { "fbid", player.Id }, { "nm", player.Name } });
            }
            return Ok(friends.Count + " friends").With("friends_playing", friends);
        }

        /// <summary>
        /// Other players whose current zone is one of "zones", as { fbid, nm, zn, lv }.
        /// </summary>
        private JsonObject FriendsInZone(JsonObject request)
        {
            string id = Text(request["fbid"]);
            HashSet<long> zones = new HashSet<long>();
            JsonArray asked = request["zones"] as JsonArray;
            if (asked != null)
            {
                foreach (JsonNode zone in asked)
                {
                    zones.Add((long)Number(zone));
                }
            }
            JsonArray friends = new JsonArray();
            foreach (Player player in Friends(id))
            {
                long zone = (long)Number(player.Profile["current_zone"]);
                if (zones.Contains(zone))
                {
                    friends.Add(new JsonObject()
                    {
                        { "fbid", player.Id },
                        { "nm", player.Name },
                        { "zn", zone },
                        { "lv", (long)Number(player.Profile["current_level"]) }
                    });
                }
            }
            return Ok(friends.Count + " friends").With("friends_zoned", friends);
        }

        /// <summary>
        /// Every player with a row for the level (the asking one included), fastest first, as { fbid, nm, zn, lv, bt, cc }.
        /// </summary>
        private JsonObject FriendTimesForLevel(JsonObject request)
        {
            string key = LevelKey(request["zone"], request["level"]);
            List<KeyValuePair<Player, JsonObject>> rows = new List<KeyValuePair<Player, JsonObject>>();
            foreach (Player player in m_Players.Values)
            {
                JsonObject row;
                if (player.Levels.TryGetValue(key, out row))
                {
                    rows.Add(new KeyValuePair<Player, JsonObject>(player, row));
                }
            }
            rows.Sort((a, b) => Number(a.Value["time"]).CompareTo(Number(b.Value["time"])));
            JsonArray friends = new JsonArray();
            foreach (KeyValuePair<Player, JsonObject> pair in rows)
            {
                friends.Add(Record(pair.Key, pair.Value, true));
            }
            return Ok(friends.Count + " times").With("friend_times", friends);
        }

        /// <summary>
        /// One entry { records } per zone (at least four, zones 1...n); a zone's records are each player's row at the
        /// highest level played in it, furthest first, then fastest. Empty when nobody has a level row.
        /// </summary>
        private JsonObject Leaderboard(JsonObject request)
        {
            JsonArray board = new JsonArray();
            int lastZone = 0;
            foreach (Player player in m_Players.Values)
            {
                foreach (JsonObject row in player.Levels.Values)
                {
                    lastZone = Math.Max(lastZone, (int)Number(row["zn"]));
                }
            }
            if (lastZone == 0)
            {
                return Ok("No records").With("lb", board);
            }
            int firstZoneCount = 0;
            for (int zone = 1; zone <= Math.Max(4, lastZone); zone++)
            {
                List<KeyValuePair<Player, JsonObject>> rows = new List<KeyValuePair<Player, JsonObject>>();
                foreach (Player player in m_Players.Values)
                {
                    JsonObject furthest = null;
                    foreach (JsonObject row in player.Levels.Values)
                    {
                        if ((int)Number(row["zn"]) == zone && (furthest == null || Number(row["lv"]) > Number(furthest["lv"])))
                        {
                            furthest = row;
                        }
                    }
                    if (furthest != null)
                    {
                        rows.Add(new KeyValuePair<Player, JsonObject>(player, furthest));
                    }
                }
                rows.Sort((a, b) =>
                {
                    int byLevel = Number(b.Value["lv"]).CompareTo(Number(a.Value["lv"]));
                    return byLevel != 0 ? byLevel : Number(a.Value["time"]).CompareTo(Number(b.Value["time"]));
                });
                if (zone == 1)
                {
                    firstZoneCount = rows.Count;
                }
                else if (rows.Count > firstZoneCount)
                {
                    // The client lays the table out with one row per record of the first zone.
                    rows.RemoveRange(firstZoneCount, rows.Count - firstZoneCount);
                }
                JsonArray records = new JsonArray();
                foreach (KeyValuePair<Player, JsonObject> pair in rows)
                {
                    records.Add(Record(pair.Key, pair.Value, false));
                }
                board.Add(new JsonObject() { { "zn", zone }, { "records", records } });
            }
            return Ok("Leaderboard").With("lb", board);
        }

        /// <summary>
        /// Open requests sent to the player ("prompts") or gifts sent to it not yet accepted ("gifts").
        /// </summary>
        private JsonObject GiftList(JsonObject request, bool requests, string key)
        {
            string id = Text(request["fbid"]);
            JsonArray list = new JsonArray();
            foreach (GiftRow gift in m_Gifts)
            {
                if (!gift.Closed && gift.IsRequest == requests && gift.To == id && !string.IsNullOrEmpty(id))
                {
                    list.Add(GiftJson(gift));
                }
            }
            return Ok(list.Count + " " + key).With(key, list);
        }

        /// <summary>
        /// Gifts sent to the player with the given ids are marked accepted.
        /// </summary>
        private JsonObject GiftAccept(JsonObject request)
        {
            string id = Text(request["fbid"]);
            HashSet<string> ids = new HashSet<string>();
            JsonArray asked = request["gifts"] as JsonArray;
            if (asked != null)
            {
                foreach (JsonNode giftId in asked)
                {
                    ids.Add(Text(giftId));
                }
            }
            int count = 0;
            foreach (GiftRow gift in m_Gifts)
            {
                if (!gift.Closed && !gift.IsRequest && gift.To == id && ids.Contains(gift.Id))
                {
                    gift.Closed = true;
                    count++;
                }
            }
            return Ok(count + " gifts accepted");
        }

        /// <summary>
        /// Stores a gift from the player to each { fbid, gt, ga }; the requests those friends (and the ignored ones)
        /// had sent the player are closed.
        /// </summary>
        private JsonObject GiftSend(JsonObject request)
        {
            string id = Text(request["fbid"]);
            if (string.IsNullOrEmpty(id))
            {
                return Fail("Not signed in");
            }
            HashSet<string> answered = new HashSet<string>();
            int count = 0;
            foreach (JsonObject gift in Objects(request["gifts"]))
            {
                string to = Text(gift["fbid"]);
                AddGift(id, to, Text(gift["gt"]), (long)Number(gift["ga"]), false);
                answered.Add(to);
                count++;
            }
            JsonArray ignored = request["ignored_friends"] as JsonArray;
            if (ignored != null)
            {
                foreach (JsonNode friend in ignored)
                {
                    answered.Add(Text(friend));
                }
            }
            foreach (GiftRow gift in m_Gifts)
            {
                if (gift.IsRequest && gift.To == id && answered.Contains(gift.From))
                {
                    gift.Closed = true;
                }
            }
            return Ok(count + " gifts sent");
        }

        /// <summary>
        /// Stores a request from the player to each { fbid, gt, ga }.
        /// </summary>
        private JsonObject GiftRequest(JsonObject request)
        {
            string id = Text(request["fbid"]);
            if (string.IsNullOrEmpty(id))
            {
                return Fail("Not signed in");
            }
            int count = 0;
            foreach (JsonObject gift in Objects(request["requests"]))
            {
                AddGift(id, Text(gift["fbid"]), Text(gift["gt"]), (long)Number(gift["ga"]), true);
                count++;
            }
            return Ok(count + " requests sent");
        }

        #endregion

        #region Storage

        /// <summary>
        /// The player named by the request's "fbid", made when new; null for a request without one (signed out).
        /// </summary>
        private Player Writer(JsonObject request)
        {
            string id = Text(request["fbid"]);
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            Player player;
            if (!m_Players.TryGetValue(id, out player))
            {
                player = new Player() { Id = id };
                m_Players[id] = player;
            }
            return player;
        }

        private Player Find(JsonNode id)
        {
            Player player;
            string key = Text(id);
            return key != null && m_Players.TryGetValue(key, out player) ? player : null;
        }

        private IEnumerable<Player> Friends(string id)
        {
            return m_Players.Values.Where(p => p.Id != id && p.HasPlayed);
        }

        private static void StoreLevel(Player player, JsonObject level, JsonNode timestamp)
        {
            JsonObject row = new JsonObject()
            {
                { "zn", Clone(level["zn"]) },
                { "lv", Clone(level["lv"]) },
                { "time", Clone(level["time"]) },
                { "cc", level["cc"] is JsonArray ? level["cc"].DeepClone() : new JsonArray() },
                { "ts", Clone(level["ts"] ?? timestamp) ?? 0 }
            };
            player.Levels[LevelKey(level["zn"], level["lv"])] = row;
        }

        private void AddGift(string from, string to, string type, long amount, bool isRequest)
        {
            if (string.IsNullOrEmpty(to))
            {
                return;
            }
            m_Gifts.Add(new GiftRow()
            {
                Id = (m_NextGiftId++).ToString("x24"),
                From = from,
                To = to,
                Type = type,
                Amount = amount,
                IsRequest = isRequest,
                SentTimestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
            });
        }

        private JsonObject GiftJson(GiftRow gift)
        {
            Player sender;
            string senderName = m_Players.TryGetValue(gift.From, out sender) ? sender.Name : gift.From;
            string prompt = gift.IsRequest
                ? string.Format("{0} asked you for {1} {2}", senderName, gift.Amount, gift.Type)
                : string.Format("{0} sent you {1} {2}", senderName, gift.Amount, gift.Type);
            return new JsonObject()
            {
                { "_id", new JsonObject() { { "$oid", gift.Id } } },
                { "sfid", gift.From },
                { "rfid", gift.To },
                { "snm", senderName },
                { "gt", gift.Type },
                { "ga", gift.Amount },
                { "ir", gift.IsRequest },
                { "sts", gift.SentTimestamp },
                { "pr", prompt }
            };
        }

        private static JsonObject Record(Player player, JsonObject row, bool withName)
        {
            JsonObject record = new JsonObject()
            {
                { "fbid", player.Id },
                { "zn", Clone(row["zn"]) },
                { "lv", Clone(row["lv"]) },
                { "bt", Clone(row["time"]) },
                { "cc", row["cc"].DeepClone() },
                { "ts", Clone(row["ts"]) }
            };
            if (withName)
            {
                record["nm"] = player.Name;
            }
            return record;
        }

        #endregion

        #region JSON helpers

        internal static JsonObject Fail(string message)
        {
            return new JsonObject() { { "response", message }, { "error", true } };
        }

        private static JsonObject Ok(string message)
        {
            return new JsonObject() { { "response", message }, { "error", false } };
        }

        private static string LevelKey(JsonNode zone, JsonNode level)
        {
            return (long)Number(zone) + ":" + (long)Number(level);
        }

        private static IEnumerable<JsonObject> Objects(JsonNode node)
        {
            JsonArray array = node as JsonArray;
            return array == null ? Enumerable.Empty<JsonObject>() : array.OfType<JsonObject>();
        }

        private static JsonNode Clone(JsonNode node)
        {
            return node == null ? null : node.DeepClone();
        }

        /// <summary>
        /// A JSON string's text, a number's or bool's JSON text; null for anything else.
        /// </summary>
        internal static string Text(JsonNode node)
        {
            JsonValue value = node as JsonValue;
            if (value == null)
            {
                return null;
            }
            string text;
            if (value.TryGetValue(out text))
            {
                return text;
            }
            return value.ToJsonString();
        }

        /// <summary>
        /// A JSON number, or a string holding one; 0 otherwise.
        /// </summary>
        private static double Number(JsonNode node)
        {
            JsonValue value = node as JsonValue;
            if (value == null)
            {
                return 0;
            }
            double number;
            if (value.GetValueKind() == JsonValueKind.Number && value.TryGetValue(out number))
            {
                return number;
            }
            string text = Text(node);
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        #endregion
    }

    internal static class JsonObjectExtensions
    {
        /// <summary>
        /// Adds a key and returns the object, so answers read as one line.
        /// </summary>
        public static JsonObject With(this JsonObject target, string key, JsonNode value)
        {
            target[key] = value;
            return target;
        }
    }
}
