/*
 * Each test prepares a save with StartRunner, runs the started game through a list of typed
 * commands, and then checks the text captured at each "show" and the values left in the save.
 * "wait n" lets the game run, "click" presses a named object, and Shows returns the captured
 * screens in the order they were requested. Expected names and descriptions come from the shipped
 * level data through ZoneManager.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Xunit;

/// <summary>
/// The jobs of the menus around a race, run through the start as a player types them: the challenge screen and
/// its Play, the character store, the friends leaderboard (and friends' times on the challenge screen), and the
/// results screen after a race.
/// </summary>
public class MenuJobs2Tests
{
    [Fact]
    public void ChallengeScreenListsTheLevelAndPlaySpendsEnergyOnTheRace()
    {
        LevelInfo level = ZoneManager.GetLevelInfoByLevelNumber(1);
        // A returning player with 8 energy points and 0 gems.
        string dir = StartRunner.ReturningPlayer(8, 0);
        // Three screens are captured: the challenge screen for level 1, the map after Back, and
        // the race scene after Play.
        string output = StartRunner.Run(dir,
            "wait 2", "click PlayButton", "wait 2", "click Level1", "wait 3", "show",
            "click BackButton", "wait 2", "show",
            "click Level1", "wait 3", "click PlayButton", "wait 2", "show",
            "quit");
        List<string> shows = StartRunner.Shows(output);

        Assert.Contains("scene: ChallengeScene", shows[0]);
        Assert.Contains("label MapName: " + level.Name, shows[0]);
        Assert.Contains("label Challenge1Text: " + level.Challenges[0].Description, shows[0]);
        Assert.Contains("label PlayButton: Play", shows[0]);
        Assert.Contains("label FacebookLoginButton: Login to see your friends score", shows[0]);
        Assert.Contains("scene: ZoneSelectionScene", shows[1]);
        Assert.Contains("scene: " + level.MapName, shows[2]);
        // Starting the race spent one energy point, taking 8 down to 7.
        Assert.Equal("7", StartRunner.Saved(dir, "current_energy_points"));
    }

    [Fact]
    public void StoreSelectsTheOwnedCharacterAndABuyEndsInTheBillingRefusal()
    {
        string dir = StartRunner.ReturningPlayer(8, 0);
        string output = StartRunner.Run(dir,
            "wait 2", "click StoreButton", "wait 1", "show",
            "click Santa", "click Bruce", "wait 1", "show",
            "quit");
        List<string> shows = StartRunner.Shows(output);

        Assert.Contains("scene: StoreMyCharactersScene", shows[0]);
        // A show lists child labels on indented lines under their parent, so the expected text
        // spans the line break.
        Assert.Contains("label Santa: Santa\n  label Status: Selected", shows[0]);
        Assert.Contains("label Bruce: Bruce\n  label Price: 500\n  label Status: $0.99", shows[0]);
        Assert.Contains("label Santa: Santa\n  label Status: Selected", shows[1]);
        // The buy attempt stays on the store with a connection refusal, and the save is unchanged:
        // only Santa is owned and selected, and no coins are spent.
        Assert.Contains("label PopupMessage: We cannot connect to the Store at the moment.", shows[1]);
        Assert.Equal("Santa:1", StartRunner.Saved(dir, "characters_owned"));
        Assert.Equal("Santa", StartRunner.Saved(dir, "current_character"));
        Assert.Equal("0", StartRunner.Saved(dir, "coins"));
    }

    [Fact]
    public void FriendsSignInOpensTheLeaderboardWithTheServersRecords()
    {
        // A friend's progress on the game server stand-in, which the started game is pointed at.
        string server = GameServer.Server.Start();
        // Fresh random ids keep this friend and this account apart from those of other tests on
        // the same server.
        string friend = "menus2_" + Guid.NewGuid().ToString("N").Substring(0, 10);
        string account = "menus2_" + Guid.NewGuid().ToString("N").Substring(0, 10);
        string body = "{\"fbid\":\"" + friend + "\",\"nick\":\"Kim\",\"lvl_stats\":["
            + "{\"zn\":1,\"lv\":1,\"time\":38.777,\"cc\":[1,0]},{\"zn\":2,\"lv\":4,\"time\":50.25,\"cc\":[1,1]}]}";
        using (HttpClient http = new HttpClient())
        {
            HttpRequestMessage post = new HttpRequestMessage(HttpMethod.Post, server + "/Player/SyncProfileAndLevels");
            post.Content = new StringContent(body, Encoding.UTF8, "application/json");
            // Send is synchronous, so the friend's progress is on the server before the game
            // starts.
            http.Send(post).EnsureSuccessStatusCode();
        }
        string dir = StartRunner.ReturningPlayer(8, 0);
        // The two variables point the started game at the server started by the test and sign it
        // in as the account.
        string output = StartRunner.Run(dir, new Dictionary<string, string> { ["GAME_API_URL"] = server, ["GAME_FB_USER"] = account },
            "wait 2", "click FriendsButton", "wait 2", "show",
            "click BackButton", "wait 1", "click PlayButton", "wait 2", "click Level1", "wait 3", "show",
            "quit");
        List<string> shows = StartRunner.Shows(output);

        Assert.Contains("scene: Leaderboard", shows[0]);
        Assert.Contains("label Rank: 1", shows[0]);
        // The friend's 38.777 is shown rounded to two decimals; the zone 2 level's 50.25 appears
        // as World2Time.
        Assert.Contains("Time: 38.78", shows[0]);
        Assert.Contains("label World2Time: 50.25", shows[0]);
        Assert.Contains("scene: ChallengeScene", shows[1]);
        Assert.Contains("Time: 38.78", shows[1]);
        // Once signed in, the challenge screen no longer offers the login button.
        Assert.DoesNotContain("FacebookLoginButton", shows[1]);
        // The map's sync after the sign-in links the account to this progress.
        Assert.Equal(account, StartRunner.Saved(dir, "facebook_user_id"));
    }

    [Fact]
    public void ResultsScreenShowsTheRacesCoinsTimeAndChallenges()
    {
        LevelInfo level = ZoneManager.GetLevelInfoByLevelNumber(1);
        string dir = StartRunner.ReturningPlayer(8, 0);
        // The 90-second wait covers the race up to the results screen; a second show follows a tap
        // on the coins details.
        string output = StartRunner.Run(dir,
            "wait 2", "click PlayButton", "wait 2", "click Level1", "wait 3", "click PlayButton",
            // The first race opens with the powers' introduction, which holds the race until it is closed.
            "wait 3", "click GreatButton", "wait 90", "show",
            "click CoinsDetailsButton", "show",
            "quit");
        List<string> shows = StartRunner.Shows(output);

        Assert.Contains("scene: WinningScreen", shows[0]);
        Assert.Contains("Name: Player1", shows[0]);
        Assert.Contains("label Challenge1Text: " + level.Challenges[0].Description, shows[0]);
        // The time taken is a number with an optional fraction, such as 42 or 42.5, ending its
        // line.
        Assert.Matches(@"label TimeTaken: \d+(\.\d+)?\n", shows[0]);
        // The total coins shown on the screen must match the coins saved.
        string coins = System.Text.RegularExpressions.Regex.Match(shows[0], @"label TotalCoins: (\d+)").Groups[1].Value;
        Assert.Equal(coins, StartRunner.Saved(dir, "coins"));
        Assert.Contains("label PlayAgainButton: Play again", shows[0]);
        Assert.Contains("label CoinsPowerCollected: ", shows[1]);
        Assert.Contains("label CoinsDeaths: ", shows[1]);
        // The single race is counted in the save.
        Assert.Equal("1", StartRunner.Saved(dir, "race_count_for_dfp_native"));
    }
}
