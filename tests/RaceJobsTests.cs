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
            // No jump at the first gap: the racer falls into the kill zone, then comes back before it.
            "wait 8", "show",
            "wait 2.5", "show",
            "wait 0.6", "key Space", "wait 1", "show",
            "wait 4", "show",
            "key LeftShift", "show",
            "wait 40", "show",
            "click NextButton", "wait 3", "show",
            "click CloseButton", "wait 3", "show",
            "click Level2", "wait 3", "show",
            "quit",
        }).ToArray());
        List<string> shows = Shows(output);
        string saved = StartRunner.Saved(dir);

        int coinsBefore = int.Parse(Label(shows[0], "HudCoins"));
        Assert.Contains("countdown: 2", shows[1]);
        Assert.Equal(480, Racer(shows[1], "Robin").X, 0);
        Assert.Equal("Dead", Racer(shows[2], "Robin").State);
        RacerLine back = Racer(shows[3], "Robin");
        Assert.Equal("Run", back.State);
        Assert.True(back.X < 1800 && back.Y > 0, "respawned on the ground before the gap: " + back.Line);
        Assert.True(Racer(shows[5], "Robin").X > 1900, "over the gap: " + Racer(shows[5], "Robin").Line);
        Assert.NotEqual("None", Racer(shows[5], "Robin").Power);
        Assert.Equal("None", Racer(shows[6], "Robin").Power);

        // The results: the podium names, the coins and the time of the race.
        Assert.Contains("scene: WinningScreen", shows[7]);
        Assert.Contains("Robin", Enumerable.Range(1, 4).Select(i => Label(shows[7], "Podium" + i + "Name")));
        int coinsWon = int.Parse(Label(shows[7], "TotalCoins"));
        Assert.True(float.Parse(Label(shows[7], "TimeTaken"), CultureInfo.InvariantCulture) > 0f);

        // Next goes through the interactive ad to the map, whose coins went up by the results' amount.
        Assert.Contains("scene: GameScreen", shows[8]);
        Assert.Contains("scene: ZoneSelectionScene", shows[9]);
        Assert.Equal(coinsBefore + coinsWon, int.Parse(Label(shows[9], "HudCoins")));
        Assert.Equal(coinsBefore + coinsWon, SavedInt(saved, "coins"));
        Assert.True(SavedFloat(saved, "Zone1_1_num_of_deaths") >= 1f);

        // A podium place unlocks level 2 (MinimumPositionToUnlock 3), any other result keeps it locked.
        int best = SavedInt(saved, "Zone1_1_position");
        Assert.True(SavedFloat(saved, "Zone1_1_best_time") > 0f);
        if (best >= 1 && best <= 3)
        {
            Assert.True(SavedInt(saved, "current_trophies") >= new[] { 10, 6, 3 }[best - 1]);
            Assert.Contains("scene: ChallengeScene", shows[10]);
            Assert.Equal("Fern Hollow", Label(shows[10], "MapName"));
        }
        else
        {
            Assert.Contains("label RaceLockedMessage:", shows[10]);
        }
    }

    [Fact]
    public void TheRaceCanBePausedResumedLeftAndPlayedAgain()
    {
        string dir = StartRunner.NewDataDir();
        string output = StartRunner.Run(dir, ToLevelOne.Concat(new[]
        {
            "click PlayButton", "wait 8",
            "click PauseButton", "show",
            "wait 2", "show",
            "click ResumeButton", "wait 1", "show",
            "key Escape", "show",
            "answer No", "wait 0.4", "key Space", "wait 1", "show",
            "wait 45", "show",
            "click PlayAgainButton", "wait 3", "show",
            "click CloseButton", "wait 4", "show",
            "wait 4", "click PauseButton", "click HomeButton", "wait 3", "show",
            "quit",
        }).ToArray());
        List<string> shows = Shows(output);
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
        Assert.True(Racer(shows[5], "Robin").X > 1900, "over the gap: " + Racer(shows[5], "Robin").Line);

        // Play again goes through the interactive ad to the same level, for one more energy point.
        Assert.Contains("scene: WinningScreen", shows[6]);
        Assert.Contains("scene: GameScreen", shows[7]);
        Assert.Contains("scene: Woodland1", shows[8]);
        Assert.Contains("countdown:", shows[8]);
        Assert.Equal(480, Racer(shows[8], "Robin").X, 0);
        Assert.Equal(6, SavedInt(saved, "current_energy_points"));
        // Home from the pause menu leaves the race for the map.
        Assert.Contains("scene: ZoneSelectionScene", shows[9]);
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

    /// <summary>What each `show` printed, in order.</summary>
    static List<string> Shows(string output)
    {
        List<string> shows = new List<string>();
        string[] parts = output.Split(new[] { "> show" }, StringSplitOptions.None);
        for (int i = 1; i < parts.Length; i++)
        {
            int next = parts[i].IndexOf("\n> ", StringComparison.Ordinal);
            shows.Add(next < 0 ? parts[i] : parts[i].Substring(0, next));
        }
        return shows;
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
