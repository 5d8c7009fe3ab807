using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>
/// Signing in to an account that already holds progress online, once from the first-run tutorial and once from the
/// map's world-lock popup: a first device puts its progress online, then a second device with its own save signs in
/// to the same account (both starts share the test's game server) and keeps its local progress or takes the online one.
/// </summary>
public class ProfileChoiceTests
{
    /// <summary>The environment of a device signed in to a new account on the test's game server.</summary>
    static Dictionary<string, string> NewAccountOnServer()
    {
        return new Dictionary<string, string>
        {
            ["GAME_API_URL"] = GameServer.Server.Start(),
            ["GAME_FB_USER"] = "choice_" + Guid.NewGuid().ToString("N").Substring(0, 12),
        };
    }

    /// <summary>The first device: Ann, with 50 coins and 5 gems, signs in from the settings; her map visit syncs.</summary>
    static void PutProgressOnline(Dictionary<string, string> account)
    {
        string dir = StartRunner.ReturningPlayer(8, 5);
        PlayerProfile.Coins = 50;
        LocalStorage.Instance.SaveWithHash();
        StartRunner.Run(dir, account, "wait 3", "click SettingsButton", "type PlayerNameInput Ann", "click FacebookButton", "wait 2",
            "click DoneButton", "click PlayButton", "wait 3", "quit");
    }

    /// <summary>What the server holds for the account.</summary>
    static JsonNode Online(Dictionary<string, string> account)
    {
        using (HttpClient client = new HttpClient())
        {
            var answer = client.PostAsync(account["GAME_API_URL"] + "/Player/GetInfoIfExists", new StringContent("{\"fbid\":\"" + account["GAME_FB_USER"] + "\"}")).Result;
            return JsonNode.Parse(answer.Content.ReadAsStringAsync().Result)["stats"];
        }
    }

    [Fact]
    public void KeepingLocalFromTheTutorialPutsTheLocalProgressOnlineAndEndsTheFirstRun()
    {
        Dictionary<string, string> account = NewAccountOnServer();
        PutProgressOnline(account);
        string dir = StartRunner.NewDataDir();
        string output = StartRunner.Run(dir, account, "wait 2", "click GoRaceButton", "wait 2", "load MainMenu", "wait 1",
            "click FacebookLoginButton", "wait 2", "show", "click OkButton", "click OkButton", "wait 2", "quit");
        string next = StartRunner.Run(dir, account, "wait 2", "show", "quit");
        JsonNode online = Online(account);

        Assert.Contains("Online: You are on world 1 with 50 coins, \\n0 trophies and 5 gems", StartRunner.Shows(output)[0]);
        Assert.Contains("label OkButton: Keep local progress", StartRunner.Shows(output)[0]);
        Assert.Equal("0", online["coins"].ToString());
        Assert.Equal("0", online["current_gems"].ToString());
        Assert.Equal("Player1", online["nick"].ToString());
        Assert.Contains("scene: MainMenu", StartRunner.Shows(next)[0]);
        Assert.DoesNotContain("SkipFacebookButton", StartRunner.Shows(next)[0]);
    }

    [Fact]
    public void TakingOnlineFromTheWorldLockPopupShowsTheOnlineProgressOnTheMapAndTheNextSyncKeepsIt()
    {
        Dictionary<string, string> account = NewAccountOnServer();
        PutProgressOnline(account);
        string output = StartRunner.Run(StartRunner.ReturningPlayer(8, 0), account, "wait 3", "click PlayButton", "wait 2",
            "click Zone2", "click WorldLockFacebookButton", "wait 2", "show",
            "click CancelButton", "click OkButton", "wait 2", "click PlayButton", "wait 3", "show", "quit");
        JsonNode online = Online(account);

        Assert.Contains("label CancelButton: Download online progress", StartRunner.Shows(output)[0]);
        Assert.Contains("label HudPlayerName: Ann", StartRunner.Shows(output)[1]);
        Assert.Contains("label HudCoins: 50", StartRunner.Shows(output)[1]);
        // The map's sync after the choice went up for the account and kept the online progress.
        Assert.Contains("SyncProfileAndLevels Request fbId:" + account["GAME_FB_USER"], output);
        Assert.Equal("50", online["coins"].ToString());
        Assert.Equal("5", online["current_gems"].ToString());
        Assert.Equal("Ann", online["nick"].ToString());
    }
}
