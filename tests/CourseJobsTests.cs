using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Level 2 through the start, as a returning player plays it from the map: the course's enemies, stars, speed
/// pad and quicksand on the way, the computer racers finishing, then the results screen's DFP interstitial.
/// Up to the first power box nobody holds a power, so the times of the typed keys are fixed.
/// </summary>
public class CourseJobsTests
{
    static readonly Lazy<string> s_Run = new Lazy<string>(RunLevelTwo);

    static string RunLevelTwo()
    {
        string dir = StartRunner.ReturningPlayer(8, 0);
        LevelManager.SetLevelUnlocked(ZoneManager.GetLevelInfoByLevelNumber(2).Zone.Name, 2, true);
        LocalStorage.Instance.SaveWithHash();
        return StartRunner.Run(dir,
            "wait 2", "click PlayButton", "wait 2", "click Level2", "wait 3", "click PlayButton", "wait 3",
            // The power intro closed, the race starts 2 s later; the jump comes down on the first enemy's head.
            "click GreatButton", "wait 2.8", "key Space", "wait 1.1", "show",
            "wait 1.47", "show",
            // Over the gap, then the speed pad and the quicksand.
            "wait 2.08", "key Space", "wait 1.7", "show",
            "wait 0.6", "show",
            "wait 40", "show",
            "click NextButton", "wait 3", "show",
            "quit").Replace("\r", "");
    }

    [Fact]
    public void ThePlayerMeetsTheCoursePiecesAndEveryoneFinishes()
    {
        string output = s_Run.Value;
        List<string> shows = StartRunner.Shows(output);

        // Bounced off the head higher than a jump from the ground goes (175 up from 41), both stars on the way taken.
        Match stomp = Player(shows[0]);
        Assert.Equal("Jump", stomp.Groups[1].Value);
        Assert.True(float.Parse(stomp.Groups[3].Value) > 216f, stomp.Value);
        Assert.Contains("stars on the course: 1", shows[0]);
        // Hit by the walking enemy, sped up by the pad, stopped by the quicksand and picking up speed again.
        Assert.Equal("Bounced", Player(shows[1]).Groups[1].Value);
        Assert.Equal("SuperRun", Player(shows[2]).Groups[1].Value);
        Assert.Equal(360f, float.Parse(Player(shows[2]).Groups[4].Value));
        Match sand = Player(shows[3]);
        float x = float.Parse(sand.Groups[2].Value);
        Assert.True(x > 2185f && x < 2315f && float.Parse(sand.Groups[4].Value) < 240f, sand.Value);
        // The last star is taken too, and the three computer racers finish, as does the player.
        Assert.DoesNotContain("stars on the course", shows[4]);
        Assert.Equal(3, Regex.Matches(output, @"^AI-[^\n]+-\d+(\.\d+)?$", RegexOptions.Multiline).Count);
        Assert.Matches(@"(?m)^SI-Player1-\d", output);
    }

    [Fact]
    public void TheResultsInterstitialIsRequestedFailsAndCallsTheResultsScreenBack()
    {
        string output = s_Run.Value;
        List<string> shows = StartRunner.Shows(output);
        string results = output.Substring(output.IndexOf("[Engine] Loading scene WinningScreen", StringComparison.Ordinal));

        int show = results.IndexOf("[DFPAdHandler] ShowStartInterstitial\n", StringComparison.Ordinal);
        int request = results.IndexOf("[DFPAdHandler] RequestInterstitial", show, StringComparison.Ordinal);
        int failed = results.IndexOf("[DFPAdHandler] HandleInterstitialFailedToLoad: Failed: No ad available", request, StringComparison.Ordinal);
        int callback = results.IndexOf("callback about to be called", failed, StringComparison.Ordinal);
        Assert.True(show >= 0 && request > show && failed > request && callback > failed, results);
        Assert.DoesNotContain("no DFPAdHandler", output);
        Assert.Contains("scene: WinningScreen", shows[4]);
        Assert.Contains("label NextButton: Next", shows[4]);
        Assert.Contains("scene: ZoneSelectionScene", shows[5]);
    }

    /// <summary>The player's racer line: state, x, y and speed.</summary>
    static Match Player(string show)
    {
        Match m = Regex.Match(show, @"racer Player1 \(.*\): position \d+, state (\w+)[^,]*, power \w+, at \((-?\d+), (-?\d+)\), speed (\d+)");
        Assert.True(m.Success, "no player in:" + show);
        return m;
    }
}
