/*
 * Scripts the game through StartRunner with clicks and waits, then checks the captured output and
 * each "show" snapshot: one run buys zone 2 with gems and expects the server to store the purchase
 * and later list the race time, the other leaves a one-trophy gap with no gems and expects a
 * refusal.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// A zone bought with gems, then the syncs of that session; and the gem price of a one-trophy shortfall.
/// </summary>
public class SyncAfterUnlockTests
{
    [Fact]
    public void AfterAZoneIsBoughtWithGemsTheEventsAndTheNextRaceReachTheServer()
    {
        string dir = StartRunner.ReturningPlayer(8, 20);
        string output = StartRunner.Run(dir,
            "wait 2", "click SettingsButton", "click FacebookButton", "wait 2", "click DoneButton",
            "click PlayButton", "wait 2", "click Zone2", "click FinishNowButton", "wait 2",
            "click Level1", "wait 3", "click PlayButton", "wait 3", "click GreatButton", "wait 7.45", "key Space", "wait 60",
            "show", "click NextButton", "wait 3", "click Level1", "wait 3", "show",
            "quit");
        // Snapshots come back in command order, so shows[0] follows the race and shows[1] follows
        // reopening Level1.
        List<string> shows = StartRunner.Shows(output);

        Assert.Matches(@"\[GameServer\] Purchase of \S+ stored: \{""cf"":""Trophy"",""vf"":""30"",""ct"":""Zone"",""vt"":""2""", output);
        // The server's own times for the level hold the race's time.
        string time = Regex.Match(shows[0], @"label TimeTaken: (\S+)").Groups[1].Value;
        Assert.Contains("scene: ChallengeScene", shows[1]);
        Assert.Contains("label Friend1Time: " + time, shows[1]);
    }

    [Fact]
    public void OneMissingTrophyCostsAGemAndIsRefusedWithoutGems()
    {
        string dir = StartRunner.ReturningPlayer(8, 0);
        // Saved with its hash before the run, so the game starts one trophy short of the 30 that
        // zone 2 asks for.
        PlayerProfile.CurrentTrophies = 29;
        LocalStorage.Instance.SaveWithHash();
        string output = StartRunner.Run(dir,
            "wait 2", "click PlayButton", "wait 2", "click Zone2", "click FinishNowButton", "wait 1", "show",
            "quit");
        string show = StartRunner.Shows(output)[0];

        Assert.Contains("label WorldLockTrophies: 29 / 30", show);
        // The one missing trophy is priced at one gem.
        Assert.Contains("label FinishNowButton: 1", show);
        Assert.Contains("label PopupMessage: You need more gems.", show);
        // No saved Zone2_is_playable entry shows the refused purchase left the zone locked.
        Assert.Null(StartRunner.Saved(dir, "Zone2_is_playable"));
    }
}
