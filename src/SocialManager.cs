/*
 * Calls the game server through JuneAPI callbacks for gifts, purchase events, profile and level
 * sync, backup, restore and friend lists. Every response handler follows one pattern: a non-empty
 * string is deserialized into a map, and success means its "error" entry is false. Static fields
 * are shared across calls. Two timestamps throttle the gift fetches to once per 15 minutes, a
 * cached list serves friend requests, and flags stop overlapping sync and backup runs. SyncAll
 * chains the profile-and-levels upload before the event upload, and Logout returns all this static
 * state to its starting values.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJson;

public class SocialManager {

	#region Private variables
	/// <summary>
	/// Once set to a non-null list, this is handed back without a server call until Logout clears
	/// it.
	/// </summary>
	static List<FacebookFriend> _FriendsPlayingForRequest = null;

	/// <summary>
	/// DateTime.MinValue means "never fetched", so the first age check yields a huge minute count
	/// and triggers a fetch. These are set only when a fetch parses, so failed fetches are retried
	/// on the next call.
	/// </summary>
	static DateTime _GiftPromptsLastAccessed = DateTime.MinValue;
	static DateTime _GiftReceivedLastAccessed = DateTime.MinValue;
	#endregion

	#region Public Properties

	/// <summary>
	/// A fixed value that both sync requests send.
	/// </summary>
	public static string PLATFORM
	{
		get
		{
			return "Android";
		}
	}

	public static bool SyncStatus
	{
		get
		{
			return LocalStorage.Instance.GetBoolOrDefault("last_sync_status");
		}
	}

	public static DateTime LastSyncTime
	{
		get
		{
			// This reads the seconds written by the sync callbacks, and GetIntOrDefault covers a
			// key that has never been written.
			return Util.FromUnixTimestamp(LocalStorage.Instance.GetIntOrDefault("last_sync_time"));
		}
	}

	public static DateTime LastBackupTime
	{
		get
		{
			return Util.FromUnixTimestamp(LocalStorage.Instance.GetIntOrDefault("last_backup_time"));
		}
	}

	/// <summary>
	/// Set by SyncAll before it starts a request, and cleared by the sync callbacks or by the
	/// offline branch. ProfileLastChangeTimestamp is captured at the start so that the success path
	/// records the change time that was actually uploaded.
	/// </summary>
	public static bool IsCurrentlySyncingProfile = false;
	public static DateTime ProfileLastChangeTimestamp = DateTime.MinValue;
	
	/// <summary>
	/// This guards Backup. BackupLastChangeTimestamp is captured when a backup starts and is
	/// written as last_backup_time when the backup succeeds.
	/// </summary>
	public static bool IsCurrentlyBackingUp = false;
	public static DateTime BackupLastChangeTimestamp = DateTime.MinValue;
	#endregion

	#region Methods

	/// <summary>
	/// The callback fires only if the response parses and contains "fbtk_is_valid"; otherwise it is
	/// never called.
	/// </summary>
	public static void CheckFacebookToken(Action<bool> callback)
	{
		Util.Log("[SocialManager] CheckFacebookToken");
		JuneAPI.PlayerCheckFacebookToken(
		GameManager.Instance.Facebook.UserId, 
		(responseStr) => 
		{
			object json;
			if(!string.IsNullOrEmpty(responseStr) && SimpleJson.SimpleJson.TryDeserializeObject(responseStr, out json)) 
			{
				var jsonMap = json as IDictionary<string, object>;
				if(jsonMap.ContainsKey("response"))
				{
					Util.Log("[SocialManager] CheckFacebookToken - " + jsonMap["response"]);
				}
				if(callback != null && jsonMap.ContainsKey("fbtk_is_valid"))
				{
					callback((bool)jsonMap["fbtk_is_valid"]);
				}
			}
		});
	}

	public static void GetSettingsDetailStats(Action<bool> callback)
	{
	  Util.Log("[SocialManager] GetSettingsDetailStats");
	  JuneAPI.SettingsDetailStats(
	  (responseStr) => 
	  {
		object json;
		if(!string.IsNullOrEmpty(responseStr) && SimpleJson.SimpleJson.TryDeserializeObject(responseStr, out json)) 
		{
		  var jsonMap = json as IDictionary<string, object>;
		  if(callback != null && jsonMap.ContainsKey("log_stats"))
		  {
			Util.Log("[SocialManager] GetSettingsDetailStats logStats -" + jsonMap["log_stats"]);
			// A value of 1 maps to true; any other number maps to false.
			callback(Convert.ToInt32(jsonMap["log_stats"]) == 1 ? true : false);
		  }
		}
	  });
	}

	public static void GetLatestVersion(Action<double, bool> callback)
	{
	  Util.Log("[SocialManager] GetLatestVersion");
	  JuneAPI.SettingsGetLatestVersion(
	  (responseStr) => 
	  {
		object json;
		if(!string.IsNullOrEmpty(responseStr) && SimpleJson.SimpleJson.TryDeserializeObject(responseStr, out json)) 
		{
		  var jsonMap = json as IDictionary<string, object>;
		  // Both keys must be present, or the callback is never called.
		  if(callback != null && jsonMap.ContainsKey("latest_version") && jsonMap.ContainsKey("force_update"))
		  {
			callback(Convert.ToDouble(jsonMap["latest_version"]), (bool)jsonMap["force_update"]);
		  }
		}
	  });
	}

	public static void GetAdProvider(Action<string, int> callback)
	{
	  Util.Log("[SocialManager] GetAdProvider");
	  // This sets a fixed provider and frequency locally and makes no server request.
	  Settings.AdProvider = "June";
	  Settings.AdFrequency = 1;
	}

	#region Gifts

	public static void GetGiftsToShow(Action<GiftPopupType, List<Gift>> callback)
	{
	  Util.Log("[SocialManager] GetGiftsToShow");
	  // Each list is fetched only when its last successful fetch is more than 15 minutes old. For
	  // example, a fetch at 10:00 means a call at 10:10 (10 minutes) fetches nothing, while a call
	  // at 10:16 (16 minutes) fetches again. The two fetches run independently, so the callback
	  // can fire zero, one or two times, once per popup type, in whatever order the responses
	  // arrive.
	  var promptLastAccessedMinutes = (DateTime.Now - _GiftPromptsLastAccessed).TotalMinutes;
	  
	  Util.Log("[SocialManager] GetGiftsToShow promptLastAccessedMinutes:" + promptLastAccessedMinutes);
	  if(promptLastAccessedMinutes > 15)
	  {
		Util.Log("[SocialManager] GetGiftsToShow, fetching Gifts");
		GetGiftsPrompts( (List<Gift> giftPrompts) =>
		{
		  Util.Log("[SocialManager] GetGiftsToShow, callback GiftPrompts");
		  // Empty or failed results are not reported, so the caller only hears about lists that
		  // have something to show.
		  if(callback != null && giftPrompts != null && giftPrompts.Count > 0)
		  {
			Util.Log("[SocialManager] GetGiftsToShow, GiftPrompt - " + giftPrompts.Count);
			callback(GiftPopupType.SendGift, giftPrompts);
		  }
		});
	  }

	  var RecevievedLastAccessedMinutes = (DateTime.Now - _GiftReceivedLastAccessed).TotalMinutes;
	  Util.Log("[SocialManager] GetGiftsToShow receviedLastAccessedMinutes:" + RecevievedLastAccessedMinutes);
	  if(RecevievedLastAccessedMinutes > 15)
	  {
		GetGiftsForPlayer( (List<Gift> giftRecevied) =>
		{
		  Util.Log("[SocialManager] GetGiftsToShow, callback GiftReceived");
		  if(callback != null && giftRecevied != null && giftRecevied.Count > 0)
		  {
			Util.Log("[SocialManager] GetGiftsToShow, GiftRecevied - " + giftRecevied.Count);
			callback(GiftPopupType.Received, giftRecevied);
		  }
		});
	  }
	}

	public static void GetFriendsPlayingForRequest(Action<List<FacebookFriend>> callback)
	{
	  Util.Log("[SocialManager] GetFriendsPlayingForRequest");
	  // This returns the cached list straight away. Only a null cache goes to the server.
	  if(_FriendsPlayingForRequest != null)
	  {
		if(callback != null)
		{
		  Util.Log("[SocialManager] GetFriendsPlayingForRequest returning cached friends");
		  callback(_FriendsPlayingForRequest);
		}
		return;
	  }

	  _FriendsPlayingForRequest = null;
	  Util.Log("[SocialManager] GetFriendsPlayingForRequest fetching from server");
	  JuneAPI.PlayerGetFriendsPlayingForRequest(
	  GameManager.Instance.Facebook.UserId, 
	  (responseStr) => 
	  {
		object json;
		if(!string.IsNullOrEmpty(responseStr) && SimpleJson.SimpleJson.TryDeserializeObject(responseStr, out json)) 
		{
		  var jsonMap = json as IDictionary<string, object>;
		  if(jsonMap != null && jsonMap.ContainsKey("friends_playing"))
		  {
			// If the response fails to parse, the cache stays null and the callback receives null,
			// so the next call retries.
			_FriendsPlayingForRequest = FacebookFriend.GetFriendsFromJson((List<object>)jsonMap["friends_playing"]);
			Util.Log("[SocialManager] GetFriendsPlayingForRequest Count - " + (_FriendsPlayingForRequest != null ? _FriendsPlayingForRequest.Count : 0) );
		  }   
		}

		if(callback != null)
		{
		  callback(_FriendsPlayingForRequest);
		}
	  });
	}

	public static void GetGiftsPrompts(Action<List<Gift>> callback)
	{
	  Util.Log("[SocialManager] GetGiftsPrompts fetching from server");
	  JuneAPI.PlayerGetGiftPrompts(
	  GameManager.Instance.Facebook.UserId, 
	  (responseStr) => 
	  {
		List<Gift> gifts = null;
		object json;
		if(!string.IsNullOrEmpty(responseStr) && SimpleJson.SimpleJson.TryDeserializeObject(responseStr, out json)) 
		{
		  var jsonMap = json as IDictionary<string, object>;
		  if(jsonMap != null && jsonMap.ContainsKey("prompts"))
		  {
			// JsonArray is the deserializer's list type and derives from List<object>, which
			// GetGiftFromJson takes. The throttle timestamp moves only here, after "prompts" was
			// found.
			gifts = Gift.GetGiftFromJson((JsonArray)jsonMap["prompts"]);
			_GiftPromptsLastAccessed = DateTime.Now;
			Util.Log("[SocialManager] GetGiftsPrompts Gifts - " + gifts.Count );
		  }   
		}

		if(callback != null)
		{
		  callback(gifts);
		}
	  });
	}

	public static void GetGiftsForPlayer(Action<List<Gift>> callback)
	{
	  Util.Log("[SocialManager] GetGiftsForPlayer fetching from server");
	  JuneAPI.PlayerGetGiftsForPlayer(
	  GameManager.Instance.Facebook.UserId, 
	  (responseStr) => 
	  {
		List<Gift> gifts = null;
		object json;
		if(!string.IsNullOrEmpty(responseStr) && SimpleJson.SimpleJson.TryDeserializeObject(responseStr, out json)) 
		{
		  var jsonMap = json as IDictionary<string, object>;
		  if(jsonMap != null && jsonMap.ContainsKey("gifts"))
		  {
			// The received-gift timestamp moves only when "gifts" was found, so a failed response
			// leaves the next GetGiftsToShow free to retry.
			gifts = Gift.GetGiftFromJson((JsonArray)jsonMap["gifts"]);
			Util.Log("[SocialManager] GetGiftsForPlayer Gifts - " + gifts.Count );
			_GiftReceivedLastAccessed = DateTime.Now;
		  }   
		}

		if(callback != null)
		{
		  callback(gifts);
		}
	  });
	}

	public static void GiftAccept(List<Gift> giftsAccepted, Action<bool> callback)
	{
	  // giftsAccepted must not be null, because its Count is read here and it is iterated again on
	  // success.
	  Util.Log("[SocialManager] GiftAccept " + giftsAccepted.Count);
	  JuneAPI.GiftAccept(
	  GameManager.Instance.Facebook.UserId, 
	  Gift.GetIds(giftsAccepted),
	  (responseStr) =>
	  {
		object json;
		var success = false;
		if(!string.IsNullOrEmpty(responseStr) && SimpleJson.SimpleJson.TryDeserializeObject(responseStr, out json)) 
		{
		  var jsonMap = json as IDictionary<string, object>;

		  Util.Log("[SocialManager] GiftAccept Response " + jsonMap["response"]);

		  // Success means the server reported "error" as false; a missing response or parse
		  // failure leaves success false.
		  success = (bool)jsonMap["error"] == false;

		  if(success == true)
		  {
			foreach(var gift in giftsAccepted)
			{
			  Util.Log("[SocialManager] GiftAccept Accepted " + gift.GiftType + " " + gift.GiftAmount);
			  // Energy is added only when the total stays within the maximum, so a gift that would
			  // overflow is skipped, not capped. For example, with 4 of 5 points, a gift of 2
			  // (total 6) adds nothing, while a gift of 1 brings the total to 5. Other gift types
			  // change nothing here.
			  if(gift.GiftType == "Energy" && (PlayerProfile.CurrentEnergyPoints + gift.GiftAmount) <= PlayerProfile.MaxEnergyPoints)
			  {
				PlayerProfile.CurrentEnergyPoints += gift.GiftAmount;
			  }
			}
		  }
		}
		if(callback != null)
		{
		  callback(success);
		}
	  });
	}

	public static void GiftSend(List<Gift> giftsToSend, List<Gift> giftsIgnored, Action<bool> callback)
	{
	  Util.Log("[SocialManager] GiftSend Send:" + (giftsToSend != null ? giftsToSend.Count : 0) + " Ignore:" + (giftsIgnored != null ? giftsIgnored.Count : 0));
	  // Gifts to send go as JSON objects, and ignored gifts go as a plain array of their Facebook
	  // ids. A null list becomes an empty string or an empty array.
	  JuneAPI.GiftSend(
	  GameManager.Instance.Facebook.UserId, 
	  Gift.GetGiftSendJSON(giftsToSend),
	  Gift.GetFacebookIds(giftsIgnored),
	  (responseStr) =>
	  {  
		Util.Log("[SocialManager] GiftSend Response " + responseStr);
		object json;
		var success = false;
		if(!string.IsNullOrEmpty(responseStr) && SimpleJson.SimpleJson.TryDeserializeObject(responseStr, out json)) 
		{
		  var jsonMap = json as IDictionary<string, object>;

		  Util.Log("[SocialManager] GiftSend Response " + jsonMap["response"]);

		  success = (bool)jsonMap["error"] == false;
		}
		if(callback != null)
		{
		  callback(success);
		}
	  });
	}

	public static void GiftRequest(List<FacebookFriend> friendsToRequest)
	{
	  // This overload is for callers that do not need the result.
	  GiftRequest(friendsToRequest, null);
	}
	public static void GiftRequest(List<FacebookFriend> friendsToRequest, Action<bool> callback)
	{
	  List<Gift> giftsToRequest = new List<Gift>();
	  foreach(var friend in friendsToRequest)
	  {
		// Each friend becomes an Energy gift of amount 1, serialized by the same builder GiftSend
		// uses.
		giftsToRequest.Add(new Gift(){ FacebookId = friend.UserId, GiftType = "Energy", GiftAmount = 1});
	  }
	  GiftRequest(giftsToRequest, callback);
	}
	public static void GiftRequest(List<Gift> requestedGifts, Action<bool> callback)
	{
	  Util.Log("[SocialManager] GiftRequest Requested " + (requestedGifts != null ? requestedGifts.Count : 0));
	  JuneAPI.GiftRequest(
	  GameManager.Instance.Facebook.UserId, 
	  Gift.GetGiftSendJSON(requestedGifts),
	  (responseStr) =>
	  {
		object json;
		var success = false;
		if(!string.IsNullOrEmpty(responseStr) && SimpleJson.SimpleJson.TryDeserializeObject(responseStr, out json)) 
		{
		  var jsonMap = json as IDictionary<string, object>;

		  Util.Log("[SocialManager] GiftRequest Response " + jsonMap["response"]);  

		  success = (bool)jsonMap["error"] == false;
		}
		if(callback != null)
		{
		  callback(success);
		}
	  });
	}
	#endregion

	#region AppEvent

	/// <summary>
	/// Uploads every unsynced event in one call and deletes those locally only after the server
	/// reports no error; events saved meanwhile stay. On failure onComplete is never called, so a waiting SyncAll chain stops
	/// without reporting.
	/// </summary>
	public static void SyncAllAppEvent(Action<bool> onComplete)
	{
	  Util.Log("[SocialManager] SyncAllAppEvents");
	  // The list is read once before the request, and its count decides how many events are
	  // removed after success.
	  IList<AppEvent> events = AppEvent.UnSyncedAppEvents;
	  JuneAPI.PurchaseAddRange(
	  GameManager.Instance.Facebook.UserId,
	  Util.DeviceId,
	  events,
	  (responseStr) =>
	  {
		object json;
		var success = false;
		if(!string.IsNullOrEmpty(responseStr) && SimpleJson.SimpleJson.TryDeserializeObject(responseStr, out json)) 
		{
		  var jsonMap = json as IDictionary<string, object>;
		  if(jsonMap.ContainsKey("error"))
		  {
			success = (bool)jsonMap["error"] == false;
		  }
		}
		if(success == true)
		{
		  AppEvent.RemoveEvents(events.Count);
		  if(onComplete != null)
		  {
			onComplete(success);
		  }
		}
	  });
	}

	public static void SyncAppEvent(AppEvent appEvent, Action<bool> callback)
	{
	  // This unpacks the event's fields into the overload below.
	  SyncAppEvent(appEvent.CurrencyFrom, appEvent.ValueFrom, appEvent.CurrencyTo, appEvent.ValueTo, appEvent.Timestamp, appEvent.Note, callback);
	}

	public static void SyncAppEvent(string currencyFrom, string valueFrom, string currencyTo, string valueTo, string timestamp, string note, Action<bool> callback)
	{
	  Util.Log("[SocialManager] PurchaseAdd");
	  JuneAPI.PurchaseAdd(
	  GameManager.Instance.Facebook.UserId,
	  Util.DeviceId, 
	  currencyFrom, 
	  valueFrom,
	  currencyTo,
	  valueTo,
	  timestamp,
	  note,
	  (responseStr) =>
	  {
		Util.Log("[SocialManager] PurchaseAdd Response - " + responseStr);
		object json;
		var success = false;
		if(!string.IsNullOrEmpty(responseStr) && SimpleJson.SimpleJson.TryDeserializeObject(responseStr, out json)) 
		{
		  var jsonMap = json as IDictionary<string, object>;

		  // A response without "error" leaves success false.
		  if(jsonMap.ContainsKey("error"))
		  {
			success = (bool)jsonMap["error"] == false;
		  }
		}
		if(callback != null)
		{
		  callback(success);
		}
	  });
	}

	#endregion

	#region Player, Zones, Friends

	/// <summary>
	/// Calls back with the progress the server holds for the signed-in account ("stats"), or null
	/// when it holds none or cannot be reached.
	/// </summary>
	public static void GetProfileIfExists(Action<IDictionary<string, object>> callback)
	{
	  Util.Log("[SocialManager] GetProfileIfExists");
	  JuneAPI.PlayerGetInfoIfExists(
	  GameManager.Instance.Facebook.UserId,
	  (responseStr) =>
	  {
		IDictionary<string, object> profile = null;
		object json;
		if(!string.IsNullOrEmpty(responseStr) && SimpleJson.SimpleJson.TryDeserializeObject(responseStr, out json))
		{
		  var jsonMap = json as IDictionary<string, object>;
		  if(jsonMap != null && jsonMap.ContainsKey("stats"))
		  {
			// A "stats" value that is not a map yields null, the same as a missing profile.
			profile = jsonMap["stats"] as IDictionary<string, object>;
		  }
		}
		if(callback != null)
		{
		  callback(profile);
		}
	  });
	}

	/// <summary>
	/// Replaces the local progress with the online profile: coins, trophies, gems, characters, name,
	/// the zones and levels it had reached and the levels' best times. The local save is then linked
	/// to the signed-in account.
	/// </summary>
	public static bool RestoreProfile(IDictionary<string, object> stats)
	{
	  Util.Log("[SocialManager] RestoreProfile");
	  // Without all three required counters, nothing is changed and false is returned.
	  if(stats == null || !stats.ContainsKey("coins") || !stats.ContainsKey("current_trophies") || !stats.ContainsKey("current_gems"))
	  {
		return false;
	  }

	  // A conversion failure anywhere returns false, but any values written before the failure
	  // stay written.
	  try
	  {
		PlayerProfile.Coins = Convert.ToInt32(stats["coins"]);
		PlayerProfile.CurrentTrophies = Convert.ToInt32(stats["current_trophies"]);
		PlayerProfile.CurrentGems = Convert.ToInt32(stats["current_gems"]);

		string charactersOwned = stats.ContainsKey("characters_owned") ? stats["characters_owned"] as string : null;
		string currentCharacter = stats.ContainsKey("current_character") ? stats["current_character"] as string : null;
		// Both character values are written together, or neither is, so the owned list and the
		// current character come from the same profile.
		if(!string.IsNullOrEmpty(charactersOwned) && !string.IsNullOrEmpty(currentCharacter))
		{
		  LocalStorage.Instance.SetString("characters_owned", charactersOwned);
		  LocalStorage.Instance.SetString("current_character", currentCharacter);
		}

		// A missing zone defaults to 1. Zones up to that number become playable; for example, 3
		// opens zones 1 to 3. Higher zones are left as they are, not locked.
		int currentZone = stats.ContainsKey("current_zone") ? Convert.ToInt32(stats["current_zone"]) : 1;
		LocalStorage.Instance.SetInt("current_zone", currentZone);
		foreach(ZoneInfo zone in ZoneManager.AllZones)
		{
		  if(zone.Number <= currentZone)
		  {
			ZoneManager.SetZoneIsPlayable(zone.Name, true);
		  }
		}

		int currentLevel = stats.ContainsKey("current_level") ? Convert.ToInt32(stats["current_level"]) : 1;
		foreach(LevelInfo level in ZoneManager.AllLevels)
		{
		  // Every level whose number is at most current_level is unlocked. Higher levels keep
		  // their existing state.
		  if(level.LevelNumber <= currentLevel)
		  {
			LevelManager.SetLevelUnlocked(level.Zone.Name, level.LevelNumber, true);
		  }
		}

		string nick = stats.ContainsKey("nick") ? stats["nick"] as string : null;
		if(!string.IsNullOrEmpty(nick))
		{
		  PlayerProfile.PlayerName = nick;
		}

		// Each level row online gives that level's best time, and the level counts as synced so the
		// next sync does not send this device's own row over it. The rows hold no finishing position.
		List<object> levelRows = stats.ContainsKey("lvl_stats") ? stats["lvl_stats"] as List<object> : null;
		if(levelRows != null)
		{
		  // Each row must be a map holding "lv" and "time". A row that fails the cast or the
		  // conversion throws, which ends in the catch below.
		  foreach(IDictionary<string, object> row in levelRows)
		  {
			LevelInfo level = ZoneManager.GetLevelInfoByLevelNumber(Convert.ToInt32(row["lv"]));
			LocalStorage.Instance.SetFloat(level.GetKey("{0}_{1}_best_time"), Convert.ToSingle(row["time"]));
			level.LastSyncStatus = true;
		  }
		}

		// Cached values are dropped so the next reads come from the restored storage.
		PlayerProfile.Refresh();
		// The restored save is tied to the current account by storing its id and token before the
		// save call.
		LocalStorage.Instance.SetString("facebook_user_id", GameManager.Instance.Facebook.UserId);
		LocalStorage.Instance.SetString("facebook_access_token", GameManager.Instance.Facebook.AccessToken);
		LocalStorage.Instance.Save();
		return true;
	  }
	  catch(Exception e)
	  {
		Util.Log("[SocialManager] RestoreProfile failed - " + e.Message);
		return false;
	  }
	}

	/// <summary>
	/// One request is started per qualifying level without waiting for the others, and each
	/// response sets that level's sync status. Nothing is sent when the user is not logged in.
	/// </summary>
	public static void SyncAllLevels()
	{
	  foreach(LevelInfo level in ZoneManager.AllLevels)
	  {
		if(level.IsUnlocked && level.LastSyncStatus == false && level.PlayedCount > 0)
		{
		  Util.Log("Syncing Zone: " + level.Zone.Name + " Level: " + level.LevelNumber);
		  SavePlayerStats(level, Util.CurrentUTCTimestamp, null);
		}
	  }
	}
	
	public static void SavePlayerStats(LevelInfo level, int timestamp, Action<bool> onComplete)
	{
	  // When the user is not logged in, no request is made and onComplete is never called.
	  if(GameManager.Instance.Facebook.IsLoggedIn == true)
	  {
		  Util.Log("[SocialManager] SavePlayerStats Level - " + level.LevelNumber);
		  JuneAPI.PlayerSavePlayerStats(
		  GameManager.Instance.Facebook.UserId,
		  level.Zone.Number,
		  level.LevelNumber,
		  level.BestTime,
		  level.ChallengeStatus,
		  timestamp,
		  PlayerProfile.CurrentGems,
		  PlayerProfile.Coins,
		  PlayerProfile.CurrentTrophies,
		  ZoneManager.CurrentLevelNumber,
		  ZoneManager.CurrentZoneNumber,
		  (responseStr) =>
		  {
			Util.Log("[SocialManager] SavePlayerStats Response - " + responseStr);
			object json;
			var success = false;
			if(!string.IsNullOrEmpty(responseStr) && SimpleJson.SimpleJson.TryDeserializeObject(responseStr, out json)) 
			{
			  IDictionary<string, object> jsonMap = (IDictionary<string, object>)json;
			  success = (jsonMap != null && jsonMap.ContainsKey("error")) ? (bool)jsonMap["error"] == false : false;
			}
			// A failed or unreadable response leaves the level marked unsynced, so a later
			// SyncAllLevels or SyncProfileAndLevels picks it up again.
			level.LastSyncStatus = success;
			if(onComplete != null)
			{
			  onComplete(success);
			}
		  });
	  }
	}

	public static void SyncProfile(Action<bool> onComplete)
	{
	  Util.Log("[SocialManager] SyncProfile");
	  // This sends the profile without any level rows. A missing Facebook object sends empty
	  // strings for the id and token.
	  JuneAPI.PlayerSync(
	  Util.DeviceId,
	  GameManager.Instance.Facebook != null ? GameManager.Instance.Facebook.UserId : string.Empty,
	  GameManager.Instance.Facebook != null ? GameManager.Instance.Facebook.AccessToken : string.Empty,
	  PushNotificationManager.APNSToken,
	  PushNotificationManager.GCMToken,
	  PushNotificationManager.ADPToken,
	  PlayerProfile.CurrentGems,
	  PlayerProfile.Coins,
	  PlayerProfile.CurrentTrophies,
	  ZoneManager.CurrentLevelNumber,
	  ZoneManager.CurrentZoneNumber,
	  PlayerProfile.CurrentCharacterName,
	  LocalStorage.Instance.GetStringOrDefault("characters_owned"),
	  (int)Util.ToUnixTimestamp(PlayerProfile.LastPlayedTime),
	  PLATFORM,
	  (responseStr) =>
	  {
		// The flag is cleared as soon as any response arrives, whatever its outcome.
		IsCurrentlySyncingProfile = false;
		object json;
		var success = false;
		Util.Log("[SocialManager] SyncProfile Success");
		if(!string.IsNullOrEmpty(responseStr) && SimpleJson.SimpleJson.TryDeserializeObject(responseStr, out json)) 
		{
		  IDictionary<string, object> jsonMap = (IDictionary<string, object>)json;
		  success = (jsonMap != null && jsonMap.ContainsKey("error")) ? (bool)jsonMap["error"] == false : false;
		  
		  LocalStorage.Instance.SetBool("last_sync_status", success);
		  if(success)
		  {
			// This records the change time captured when SyncAll started, not the current time, so
			// edits made during the request are still newer than last_sync_time.
			LocalStorage.Instance.SetInt("last_sync_time", (int)Util.ToUnixTimestamp(ProfileLastChangeTimestamp));
			if(GameManager.Instance.Facebook.IsLoggedIn)
			{
			  LocalStorage.Instance.SetString("facebook_user_id", GameManager.Instance.Facebook.UserId);
			  LocalStorage.Instance.SetString("facebook_access_token", GameManager.Instance.Facebook.AccessToken);
			}
		  }
		}
		if(onComplete != null)
		{
		  onComplete(success);
		}
	  });
	}

	/// <summary>
	/// Uploads the local profile and every played level over what the server holds for the account,
	/// then calls back with the result. A backup already running ignores the call.
	/// </summary>
	public static void Backup(Action<bool> onComplete)
	{
	  Util.Log("[SocialManager] Backup");
	  // A second call while a backup is running returns without calling onComplete.
	  if(IsCurrentlyBackingUp)
	  {
		return;
	  }
	  IsCurrentlyBackingUp = true;
	  // Captured before the upload, so last_backup_time marks the state that was actually sent.
	  BackupLastChangeTimestamp = PlayerProfile.LastChangeTimestamp;

	  // Levels synced earlier (possibly for another account) go up again with the profile.
	  foreach(LevelInfo level in ZoneManager.AllLevels)
	  {
		level.LastSyncStatus = false;
	  }

	  // SyncProfileAndLevels also clears IsCurrentlySyncingProfile and writes the last-sync keys
	  // when it finishes.
	  SyncProfileAndLevels((status) =>
	  {
		IsCurrentlyBackingUp = false;
		if(status)
		{
		  LocalStorage.Instance.SetInt("last_backup_time", (int)Util.ToUnixTimestamp(BackupLastChangeTimestamp));
		}
		if(onComplete != null)
		{
		  onComplete(status);
		}
	  });
	}

	public static void BackupOrRestore(Action<bool> onComplete)
	{
	}
	public static void SyncProfileAndLevels(Action<bool> onComplete)
	{
	  Util.Log("[SocialManager] SyncProfileAndLevels");
	  
	  // This uses the same filter as SyncAllLevels: only unlocked, played levels that are not yet
	  // synced. All of them go in one request.
	  List<LevelInfo> levels = new List<LevelInfo>();
	  foreach(LevelInfo level in ZoneManager.AllLevels)
	  {
		if(level.IsUnlocked && level.LastSyncStatus == false && level.PlayedCount > 0)
		{
		  levels.Add(level);
		}
	  }

	  JuneAPI.SyncProfileAndLevels(
	  Util.DeviceId,
	  GameManager.Instance.Facebook != null ? GameManager.Instance.Facebook.UserId : string.Empty,
	  GameManager.Instance.Facebook != null ? GameManager.Instance.Facebook.AccessToken : string.Empty,
	  PushNotificationManager.APNSToken,
	  PushNotificationManager.GCMToken,
	  PushNotificationManager.ADPToken,
	  PlayerProfile.CurrentGems,
	  PlayerProfile.Coins,
	  PlayerProfile.CurrentTrophies,
	  ZoneManager.CurrentLevelNumber,
	  ZoneManager.CurrentZoneNumber,
	  PlayerProfile.CurrentCharacterName,
	  LocalStorage.Instance.GetStringOrDefault("characters_owned"),
	  (int)Util.ToUnixTimestamp(PlayerProfile.LastPlayedTime),
	  levels,
	  PlayerProfile.PlayerName,
	  PLATFORM,
	  (responseStr) =>
	 	  {
			// This clears the sync flag even when the call came from Backup.
			IsCurrentlySyncingProfile = false;
		object json;
		var success = false;
		Util.Log("[SocialManager] SyncProfileAndLevels Success");
		if(!string.IsNullOrEmpty(responseStr) && SimpleJson.SimpleJson.TryDeserializeObject(responseStr, out json)) 
		{
		  IDictionary<string, object> jsonMap = (IDictionary<string, object>)json;
		  success = (jsonMap != null && jsonMap.ContainsKey("error")) ? (bool)jsonMap["error"] == false : false;
		  
		  LocalStorage.Instance.SetBool("last_sync_status", success);
		  if(success)
		  {
			LocalStorage.Instance.SetInt("last_sync_time", (int)Util.ToUnixTimestamp(ProfileLastChangeTimestamp));
			if(GameManager.Instance.Facebook.IsLoggedIn)
			{
			  LocalStorage.Instance.SetString("facebook_user_id", GameManager.Instance.Facebook.UserId);
			  LocalStorage.Instance.SetString("facebook_access_token", GameManager.Instance.Facebook.AccessToken);
			}
		  }
		}
		if(onComplete != null)
		{
		  onComplete(success);
		}
	  });
	}

	public static void SyncAll(Action<bool> onComplete)
	{
	  // When offline, the flag is cleared and onComplete(false) fires at once.
	  if(Application.internetReachability != NetworkReachability.NotReachable)
	  {
		// If a sync is already running, the call returns and onComplete is never called.
		if(!IsCurrentlySyncingProfile)
		{
		  IsCurrentlySyncingProfile = true; 
		  ProfileLastChangeTimestamp = PlayerProfile.LastChangeTimestamp;
		  SyncProfileAndLevels((status1) =>
		  {
			// The events upload starts only after the profile and levels succeed. onComplete fires
			// only when both steps succeed; a failure at either step ends the chain silently. On
			// success, MarkAsClean receives the timestamp captured at the start.
			if(status1)
			{
			  SyncAllAppEvent((status2) =>
			  {
				if(status2)
				{                                           
				  IsCurrentlySyncingProfile = false;
				  PlayerProfile.MarkAsClean(ProfileLastChangeTimestamp);
				  Util.Log("[SocialManager] SYNC ALL - " + status1);
			  
				  if(onComplete != null)
				  {
					onComplete(status2);
				  }
				}
			  });
			}
		  });
		}
	  }
	  else
	  {
		Util.Log("[SocialManager] SyncAll - Internet Not Reachable");
		IsCurrentlySyncingProfile = false;

		if(onComplete != null)
		{
		  onComplete(false);
		}
	  }
	}

	public static void GetFriendsInZones(Action<List<FacebookFriend>> callback)
	{
	  Util.Log("[SocialManager] GetFriendsInZones");
	  bool callbackCalled = false;
	  string zoneNumbers = string.Empty;
	  List<FacebookFriend> friends = null;
	  // Friends are gathered from zones that are not yet unlocked, and the same zones' numbers go
	  // to the server. For example, locked zones 3 and 5 give "[3,5]", and no locked zones give
	  // "[]".
	  foreach(ZoneInfo zone in ZoneManager.AllZones)
	  {
		if(!zone.IsUnlocked)
		{
		  zoneNumbers += !string.IsNullOrEmpty(zoneNumbers) ? "," : string.Empty;
		  zoneNumbers += zone.Number;

		  if(zone.Friends != null && zone.Friends.Count > 0)
		  {
			if(friends == null)
			{
			  friends = new List<FacebookFriend> ();
			}
			friends.AddRange(zone.Friends);
		  }
		}
	  }
	  zoneNumbers = "[" + zoneNumbers + "]";
	  // Cached friends are reported at once. The server response then only refreshes ZoneManager
	  // and does not call back a second time.
	  if(friends != null)
	  {
		callbackCalled = true;
		callback(friends);
	  }

	  Util.Log("[SocialManager] GetFriendsInZones Zones - " + zoneNumbers);

	  JuneAPI.PlayerGetFriendsInZone(
	  GameManager.Instance.Facebook.UserId, 
	  zoneNumbers,
	  (responseStr) => 
		  {
		object json;
		if(!string.IsNullOrEmpty(responseStr) && SimpleJson.SimpleJson.TryDeserializeObject(responseStr, out json)) 
		{
		  var jsonMap = json as IDictionary<string, object>;
		  Util.Log("[SocialManager] GetFriendsInZone Response " + (jsonMap != null && jsonMap.ContainsKey("response") ? jsonMap["response"] : null));
		  if(jsonMap != null && jsonMap.ContainsKey("friends_zoned"))
		  {
			// The server list replaces the local one and is passed to ZoneManager. If the response
			// fails, the callback (when not already called) receives the cached list or null.
			friends = FacebookFriend.GetFriendsFromJson((List<object>)jsonMap["friends_zoned"]);
			ZoneManager.SetFriendsForZones(friends);
		  }   
		}
		if(callback != null && callbackCalled == false)
		{
		  callback(friends);
		}
	  });
	}
	public static void GetFriendsInLevel(LevelInfo level, Action<List<FacebookFriend>> callback)
	{
	  Util.Log("[SocialManager] GetFriendsInLevel " + level.LevelNumber);
	  bool callbackCalled = false;
	  
	  // A non-empty cached list is reported straight away. The request below still runs to refresh
	  // level.Friends for later calls.
	  if(level.Friends != null && level.Friends.Count > 0)
	  {
		callbackCalled = true;
		callback(level.Friends);
	  }

	  JuneAPI.GetFriendTimesForLevel(
	  GameManager.Instance.Facebook.UserId,
	  level.Zone.Number,
	  level.LevelNumber,
	  level.BestTime,
	  (responseStr) => 
	  {
		object json;
		if(!string.IsNullOrEmpty(responseStr) && SimpleJson.SimpleJson.TryDeserializeObject(responseStr, out json)) 
		{
		  var jsonMap = json as IDictionary<string, object>;
		  Util.Log("[SocialManager] GetFriendsInLevel Response " + (jsonMap != null && jsonMap.ContainsKey("response") ? jsonMap["response"] : null));
		  if(jsonMap != null && jsonMap.ContainsKey("friend_times"))
		  {
			// A failed response leaves level.Friends unchanged, so the callback receives the
			// previous value.
			level.Friends = FacebookFriend.GetFriendsFromJson((List<object>)jsonMap["friend_times"]);
		  }   
		}
		if(callback != null && callbackCalled == false)
		{
		  callback(level.Friends);
		}
	  });
	}

	#endregion

	/// <summary>
	/// This resets every static cache, timestamp and flag to its starting value, so the next
	/// session fetches gifts and friends again and can start sync or backup. Values in LocalStorage
	/// are not touched.
	/// </summary>
	public static void Logout()
	{
		ZoneManager.ClearAllFriends();
		_FriendsPlayingForRequest = null;
		_GiftPromptsLastAccessed = DateTime.MinValue;
		_GiftReceivedLastAccessed = DateTime.MinValue;
		IsCurrentlySyncingProfile = false;
		IsCurrentlyBackingUp = false;
		ProfileLastChangeTimestamp = DateTime.MinValue;
		BackupLastChangeTimestamp = DateTime.MinValue;
	}

	#endregion
}
