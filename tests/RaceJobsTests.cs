using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The race as a new user plays it through the start: the first-run tutorial race, then level 1 from the
/// challenge screen's Play, with the countdown, a fall into the kill zone, a jump over the gap, a power,
/// the finish, the results screen and the ways back (Next, Play again, pause, home, Escape).
/// Up to the first gap nobody holds a power yet, so the times of the typed keys are fixed.
/// </summary>
public class RaceJobsTests
{
    /// <summary>A new user's first race (the tutorial's), back on the main menu, name given, then level 1's challenge screen.</summary>
    static readonly string[] ToLevelOne =
    {
        "wait 3", "click PlayButton", "click GoRaceButton", "wait 2",
        // The first race opens with the power intro; the gap is jumped 7.45 s after it is closed.
        "click GreatButton", "wait 7.45", "key Space", "wait 40",
        "click NextButton", "wait 3", "click SkipFacebookButton", "wait 1",
        "type PlayerNameInput Robin", "click PlayerNameEnterButton", "wait 2",
        "show",
        "click Level1", "wait 3",
    };

    [Fact]
    public void ARaceRunsFromTheChallengeScreensPlayToTheResultsAndTheMap()
    {
        string dir = StartRunner.NewDataDir();
        string output = StartRunner.Run(dir, ToLevelOne.Concat(new[]
        {
            "click PlayButton", "wait 3", "show",
            // The gap comes 9 to 10 s after Play; a box with a power lies beyond it.
            "wait 6.5", "key Space", "wait 1", "show",
            "wait 4", "show",
            "key LeftShift", "show",
            "wait 40", "show",
            "click NextButton", "wait 3", "show",
            "click CloseButton", "wait 3", "show",
            "click Level2", "wait 3", "show",
            "quit",
        }).ToArray());
        List<string> shows = StartRunner.Shows(output);
        string saved = StartRunner.Saved(dir);

        int coinsBefore = int.Parse(Label(shows[0], "HudCoins"));
        Assert.Contains("countdown: 2", shows[1]);
        Assert.Equal(480, Racer(shows[1], "Robin").X, 0);
        Assert.Equal(4, Regex.Matches(shows[1], "^  racer ", RegexOptions.Multiline).Count);
        Assert.Equal("Jump", Racer(shows[2], "Robin").State);
        Assert.True(Racer(shows[3], "Robin").X > 1900, "over the gap: " + Racer(shows[3], "Robin").Line);
        Assert.NotEqual("None", Racer(shows[3], "Robin").Power);
        Assert.Equal("None", Racer(shows[4], "Robin").Power);

        // The results: the podium names, the coins and the time of the race, the level's challenges.
        Assert.Contains("scene: WinningScreen", shows[5]);
        Assert.Contains("Robin", Enumerable.Range(1, 4).Select(i => Label(shows[5], "Podium" + i + "Name")));
        int coinsWon = int.Parse(Label(shows[5], "TotalCoins"));
        Assert.True(float.Parse(Label(shows[5], "TimeTaken"), CultureInfo.InvariantCulture) > 0f);
        Assert.Equal("Finish in the top 2", Label(shows[5], "Challenge1Text"));

        // Next goes through the interactive ad to the map, whose coins went up by the results' amount.
        Assert.Contains("scene: GameScreen", shows[6]);
        Assert.Contains("scene: ZoneSelectionScene", shows[7]);
        Assert.Equal(coinsBefore + coinsWon, int.Parse(Label(shows[7], "HudCoins")));
        Assert.Equal(coinsBefore + coinsWon, SavedInt(saved, "coins"));

        // A finished race keeps the level's best time and position; a podium place (MinimumPositionToUnlock
        // 3) unlocks level 2, any other result keeps it locked.
        int best = Regex.IsMatch(saved, "^i\tZone1_1_position\t", RegexOptions.Multiline) ? SavedInt(saved, "Zone1_1_position") : 0;
        if (best >= 1 && best <= 3)
        {
            Assert.True(SavedFloat(saved, "Zone1_1_best_time") > 0f);
            Assert.True(SavedInt(saved, "current_trophies") >= new[] { 10, 6, 3 }[best - 1]);
            Assert.Contains("scene: ChallengeScene", shows[8]);
            Assert.Equal("Fern Hollow", Label(shows[8], "MapName"));
        }
        else
        {
            Assert.Contains("label RaceLockedMessage:", shows[8]);
        }
    }

    [Fact]
    public void TheRaceCanBePausedLeftFallenIntoAndPlayedAgain()
    {
        string dir = StartRunner.NewDataDir();
        string output = StartRunner.Run(dir, ToLevelOne.Concat(new[]
        {
            "click PlayButton", "wait 8",
            "click PauseButton", "show",
            "wait 2", "show",
            "click ResumeButton", "wait 1", "show",
            "key Escape", "show",
            // No jump at the gap: the racer falls into the kill zone, then comes back before it.
            "answer No", "wait 2", "show",
            "wait 2.5", "show",
            "wait 0.5", "key Space", "wait 1", "show",
            "wait 45", "click CoinsDetailsButton", "show",
            "click CoinsPopupOkButton", "click PlayAgainButton", "wait 3", "show",
            "click CloseButton", "wait 4", "show",
            "wait 4", "click PauseButton", "click HomeButton", "wait 3", "show",
            "quit",
        }).ToArray());
        List<string> shows = StartRunner.Shows(output);
        string saved = StartRunner.Saved(dir);

        // Paused: the menu with the level's challenges, and the race clock stands still.
        Assert.Equal("Paused", Label(shows[1], "PauseTitle"));
        Assert.Equal("Finish in the top 2", Label(shows[1], "PauseChallenge1Text"));
        Assert.Equal(Label(shows[1], "Timer"), Label(shows[2], "Timer"));
        Assert.Equal(Racer(shows[1], "Robin").X, Racer(shows[2], "Robin").X, 0);
        // Resumed: the menu is gone and the race goes on.
        Assert.DoesNotContain("PauseTitle", shows[3]);
        Assert.True(Racer(shows[3], "Robin").X > Racer(shows[2], "Robin").X);
        // Escape asks before leaving the race; No keeps racing.
        Assert.Contains("alert: Quit: Do you want to quit the race?", shows[4]);
        Assert.DoesNotContain("alert:", shows[5]);
        Assert.Contains("scene: Woodland1", shows[5]);

        // The fall, the wait in the kill zone, the racer back on the ground before the gap, the jump.
        Assert.Equal("Dead", Racer(shows[5], "Robin").State);
        RacerLine back = Racer(shows[6], "Robin");
        Assert.Equal("Run", back.State);
        Assert.True(back.X < 1800 && back.Y > 0, "back on the ground before the gap: " + back.Line);
        Assert.True(Racer(shows[7], "Robin").X > 1800 && Racer(shows[7], "Robin").Y > 0, "over the gap: " + Racer(shows[7], "Robin").Line);

        // The results' coin details count the fall.
        Assert.Contains("scene: WinningScreen", shows[8]);
        Assert.True(int.Parse(Label(shows[8], "CoinsDeaths")) < 0);

        // Play again goes through the interactive ad to the same level, for one more energy point.
        Assert.Contains("scene: GameScreen", shows[9]);
        Assert.Contains("scene: Woodland1", shows[10]);
        Assert.Contains("countdown:", shows[10]);
        Assert.Equal(480, Racer(shows[10], "Robin").X, 0);
        Assert.Equal(6, SavedInt(saved, "current_energy_points"));
        // Home from the pause menu leaves the race for the map.
        Assert.Contains("scene: ZoneSelectionScene", shows[11]);
    }

    // ------------------------------------------------------------------ reading the start's output

    class RacerLine
    {
        public string Line;
        public string State;
        public string Power;
        public float X;
        public float Y;
    }

    static string Label(string show, string name)
    {
        Match m = Regex.Match(show, "^  label " + Regex.Escape(name) + ": (.*)$", RegexOptions.Multiline);
        Assert.True(m.Success, "no label " + name + " in:" + show);
        return m.Groups[1].Value.TrimEnd('\r');
    }

    static RacerLine Racer(string show, string name)
    {
        Match m = Regex.Match(show, "^  racer " + Regex.Escape(name) + @" \(.*\): position \d+, state (\w+)[^,]*, power (\w+), at \((-?\d+), (-?\d+)\)",
            RegexOptions.Multiline);
        Assert.True(m.Success, "no racer " + name + " in:" + show);
        return new RacerLine
        {
            Line = m.Value,
            State = m.Groups[1].Value,
            Power = m.Groups[2].Value,
            X = float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture),
            Y = float.Parse(m.Groups[4].Value, CultureInfo.InvariantCulture),
        };
    }

    static int SavedInt(string saved, string key)
    {
        Match m = Regex.Match(saved, "^i\t" + Regex.Escape(key) + "\t(-?\\d+)", RegexOptions.Multiline);
        Assert.True(m.Success, "nothing saved under " + key);
        return int.Parse(m.Groups[1].Value);
    }

    static float SavedFloat(string saved, string key)
    {
        Match m = Regex.Match(saved, "^f\t" + Regex.Escape(key) + "\t(\\S+)", RegexOptions.Multiline);
        Assert.True(m.Success, "nothing saved under " + key);
        return float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
    }
}
