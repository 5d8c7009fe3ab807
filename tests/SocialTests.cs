/*
 * Tests of sign-in, store purchases, uploads and leaderboards against the server whose address
 * GameServer.Server.Start returns. Each test resets the game state and points JuneAPI at a base
 * address. Some tests also pick their own account through the GAME_FB_USER environment variable.
 * Results come back through callbacks, so each test stores them in a nullable local and steps the
 * engine until that local is set. Dispose clears the account variable after every test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

/// <summary>
/// Sign-in with the online-progress check, billing through the unpaid store, and the sync that the
/// server answers back in its leaderboard. Runs against the game-server stand-in.
/// </summary>
public class SocialTests : IDisposable
{
    /// <summary>The account of a test goes with it, so later starts sign in as the stand-in's default.</summary>
    public void Dispose()
    {
        // Passing null removes the variable from the process environment rather than setting it to
        // an empty value.
        Environment.SetEnvironmentVariable("GAME_FB_USER", null);
    }

    /// <summary>
    /// The order matters: sign out first, then set the API base address, then initialize the
    /// profile last, once that address is in place.
    /// </summary>
    private static void FreshGame()
    {
        InProcess.FreshGame();
        SocialManager.Logout();
        JuneAPI.API_URL.BASE_URL = GameServer.Server.Start();
        PlayerProfile.Initialize();
    }

    /// <summary>
    /// Each test signs in with its own account, so what the shared server keeps does not mix.
    /// </summary>
    private static string NewAccount()
    {
        FacebookCombo.logout();
        // The "N" format gives 32 hex digits with no hyphens, and 12 of them are kept, for example
        // "social_3f2a9c0d1b7e".
        string userId = "social_" + Guid.NewGuid().ToString("N").Substring(0, 12);
        Environment.SetEnvironmentVariable("GAME_FB_USER", userId);
        return userId;
    }

    /// <summary>
    /// Polls done, stepping the engine each round so that callbacks which run on engine updates can
    /// fire. It sleeps 5 ms between rounds and fails the test once 20 s of wall time pass. If done
    /// is already true, it returns without stepping.
    /// </summary>
    private static void WaitFor(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "no answer in time");
            UnityEngine.Engine.Step();
            Thread.Sleep(5);
        }
    }

    private static KeyValuePair<FacebookAuthStatus, IDictionary<string, object>> Login()
    {
        // Null means the callback has not run yet; the callback fills this in with the status and
        // profile it receives.
        KeyValuePair<FacebookAuthStatus, IDictionary<string, object>>? result = null;
        GameManager.Instance.Facebook.Login((status, profile) => result = new KeyValuePair<FacebookAuthStatus, IDictionary<string, object>>(status, profile));
        WaitFor(() => result != null);
        return result.Value;
    }

    private static bool SyncAll()
    {
        // Null means the sync is still pending; otherwise this holds the status passed to the
        // callback.
        bool? synced = null;
        SocialManager.SyncAll(status => synced = status);
        WaitFor(() => synced != null);
        return synced.Value;
    }

    [Fact]
    public void SignInReportsAlreadyExistsOnlyWhenTheServerHoldsProgress()
    {
        NewAccount();
        FreshGame();
        Assert.Equal(FacebookAuthStatus.Success, Login().Key);
        Assert.True(GameManager.Instance.Facebook.IsLoggedIn);

        // This device puts its progress online for the account.
        PlayerProfile.Coins = 75;
        // The first device uploads 75 coins, so the next sign-in to the same account finds
        // progress on the server.
        Assert.True(SyncAll());
        GameManager.Instance.Facebook.Logout();

        // Another device, with its own fresh save, signs in to the same account.
        FreshGame();
        var second = Login();

        // The second device has a fresh save, yet it gets AlreadyExists and the server's values,
        // including the 75 coins.
        Assert.Equal(FacebookAuthStatus.AlreadyExists, second.Key);
        Assert.Equal(75, Convert.ToInt32(second.Value["coins"]));
        foreach (string key in new[] { "current_zone", "current_trophies", "current_gems" })
        {
            Assert.True(second.Value.ContainsKey(key), key);
        }
        GameManager.Instance.Facebook.Logout();
    }

    [Fact]
    public void CharacterPurchaseNeedsThePaidStore()
    {
        FreshGame();
        Character bruce = CharacterManager.GetCharacterByName("Bruce");

        // The first attempt runs with TestPaid off and must fail without adding the character.
        PurchaseStatus? status = null;
        Store.Purchase(bruce, s => status = s);
        WaitFor(() => status != null);
        // The profile is reloaded so the checks read the state after the purchase callback.
        PlayerProfile.Refresh();

        Assert.Equal(PurchaseStatus.Failure, status);
        Assert.False(bruce.IsPurchased);
        Assert.Single(PlayerProfile.CharactersOwnedTuple);

        // The flag is reset in finally so a timed-out wait cannot leave it on for later tests.
        Soomla.Store.SoomlaStore.TestPaid = true;
        try
        {
            status = null;
            Store.Purchase(bruce, s => status = s);
            WaitFor(() => status != null);
        }
        finally
        {
            Soomla.Store.SoomlaStore.TestPaid = false;
        }
        PlayerProfile.Refresh();

        Assert.Equal(PurchaseStatus.Success, status);
        Assert.True(bruce.IsPurchased);
        Assert.Equal(2, PlayerProfile.CharactersOwnedTuple.Length);
    }

    [Fact]
    public void SyncAllUploadsProfileAndLevelsForTheLeaderboard()
    {
        string userId = NewAccount();
        FreshGame();
        Assert.Equal(FacebookAuthStatus.Success, Login().Key);

        LevelInfo level = ZoneManager.GetLevelInfoByLevelNumber(1);
        // Saves one race at level 1: 41.5 s, finishing first. This is the record the leaderboard
        // check below looks for.
        level.SaveRaceStats(new GameStats(Guid.NewGuid()) { player_time = 41.5f, ending_pos = 1, level_number = 1 });
        Assert.True(SyncAll());

        string response = null;
        // A null response becomes an empty string so WaitFor still ends; an empty answer then
        // fails the deserialize assert.
        JuneAPI.PlayerLeaderboard(userId, r => response = r ?? string.Empty);
        WaitFor(() => response != null);

        object json;
        Assert.True(SimpleJson.SimpleJson.TryDeserializeObject(response, out json));
        var board = (List<object>)((IDictionary<string, object>)json)["lb"];
        Assert.True(board.Count >= 4);
        var records = Leaderboard.GetLeaderboardFromJson((List<object>)((IDictionary<string, object>)board[0])["records"]);
        Leaderboard mine = records.Find(r => r.FacebookId == userId);
        Assert.NotNull(mine);
        Assert.Equal(1, mine.Level);
        Assert.Equal(41.5, mine.BestTime, 3);
        Assert.Equal(level.ChallengesCount, mine.ChallengesCount.Length);
        GameManager.Instance.Facebook.Logout();
    }

    [Fact]
    public void TimesGoUpWithAPointUnderADecimalCommaCulture()
    {
        FreshGame();
        CultureInfo culture = CultureInfo.CurrentCulture;
        // A copy of the invariant culture with "," as decimal separator, so 41.5 would format as
        // "41,5". It is current only around the two calls below, and the finally restores the old
        // culture.
        CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        string saved = null, times = null;
        CultureInfo.CurrentCulture = comma;
        try
        {
            JuneAPI.PlayerSavePlayerStats("comma", 1, 1, 41.5f, new bool[2], 100, 0, 0, 0, 1, 1, r => saved = r ?? string.Empty);
            JuneAPI.GetFriendTimesForLevel("comma", 1, 1, 41.5f, r => times = r ?? string.Empty);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        WaitFor(() => saved != null && times != null);
        Assert.Contains("\"error\":false", saved);
        Assert.Contains("\"error\":false", times);
    }

    [Fact]
    public void AnEventSavedDuringTheUploadStaysForTheNextSync()
    {
        FreshGame();
        // The second event is saved after the upload starts, and only that one, with CurrencyTo
        // "Time", must remain unsynced.
        AppEvent.SaveEvent("Gems", 5, "Trophy", 1, 100, null);
        bool? synced = null;
        SocialManager.SyncAllAppEvent(status => synced = status);
        AppEvent.SaveEvent("Gems", 6, "Time", 30, 101, null);
        WaitFor(() => synced != null);

        IList<AppEvent> left = AppEvent.UnSyncedAppEvents;
        Assert.Single(left);
        Assert.Equal("Time", left[0].CurrencyTo);
    }

    [Fact]
    public void LeaderboardShowsALaterWorldWithMoreFriendsThanTheFirst()
    {
        FreshGame();
        // The Player/Leaderboard file holds four worlds: the first has ann, the second has ann and
        // bob, and the last two are empty. The base address becomes this folder's file URI.
        string dir = Path.Combine(Path.GetTempPath(), "board_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "Player"));
        string ann = "{\"fbid\":\"ann\",\"zn\":1,\"lv\":2,\"bt\":30.5,\"cc\":[1,0]}";
        string bob = "{\"fbid\":\"bob\",\"zn\":2,\"lv\":5,\"bt\":44.25,\"cc\":[0,0]}";
        File.WriteAllText(Path.Combine(dir, "Player", "Leaderboard"), "{\"error\":false,\"lb\":[{\"records\":[" + ann + "]},"
            + "{\"records\":[" + ann + "," + bob + "]},{\"records\":[]},{\"records\":[]}]}");
        JuneAPI.API_URL.BASE_URL = new Uri(dir).AbsoluteUri;
        LeaderboardScript board;
        try
        {
            Scenes.Register();
            UnityEngine.Application.LoadLevel("Leaderboard");
            UnityEngine.Engine.Step();
            board = (LeaderboardScript)UnityEngine.Object.FindObjectOfType(typeof(LeaderboardScript));
            // Waits until the board's loader object is inactive.
            WaitFor(() => !board.m_Loader.activeSelf);
        }
        finally
        {
            // Points the API back at the game server even if loading the scene failed.
            JuneAPI.API_URL.BASE_URL = GameServer.Server.Start();
        }

        // Two rows, the number of records in the second world.
        Assert.Equal(2, board.m_ItemsDragablePanel.m_MainGrid.GetChildCount());
    }

    [Fact]
    public void AFailedPictureDownloadIsNotCached()
    {
        FreshGame();
        string url = JuneAPI.API_URL.BASE_URL + "/pictures/missing.png";
        // The cache file name is the SHA1 encoding of the full URL, placed under
        // temporaryCachePath.
        string cached = Path.Combine(UnityEngine.Application.temporaryCachePath, Util.SHA1Encode(url));
        ImageDownloader picture = new UnityEngine.GameObject("Picture").AddComponent<ImageDownloader>();
        CoroutinerInstance download = Coroutiner.StartCoroutine(picture.LoadImage(url));
        // Waits until the coroutine handle reads null.
        WaitFor(() => download == null);

        Assert.False(File.Exists(cached));
    }
}
