using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

/// <summary>
/// The jobs of the first scenes, run through the start as a player types them: the boot and the first-run
/// tutorial, the map (energy, level taps, the world-lock popup) and the main menu's settings, reset and back key.
/// </summary>
public class MenuJobsTests
{
    /// <summary>
    /// A data folder holding the progress of a player who finished the tutorial earlier (saved and hashed as the
    /// game saves it), with the given energy and gems.
    /// </summary>
    private static string ReturningPlayer(int energy, int gems)
    {
        string dir = StartRunner.NewDataDir();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        UnityEngine.Engine.Reset();
        PlayerProfile.Refresh();
        new UnityEngine.GameObject("FlurrySessionManager").AddComponent<FlurrySessionManager>();
        PlayerProfile.Initialize();
        Settings.IsBackgroundMusicOn = true;
        Settings.IsSoundFxOn = true;
        LocalStorage.Instance.SetInt(FirstTimeTutorialScript.CURRENT_TUTORIAL_KEY, -1);
        PlayerProfile.CurrentEnergyPoints = energy;
        PlayerProfile.CurrentGems = gems;
        LocalStorage.Instance.SaveWithHash();
        return dir;
    }

    /// <summary>What each "show" printed, in order.</summary>
    private static List<string> Shows(string output)
    {
        List<string> shows = new List<string>();
        string[] parts = output.Split("> show\n");
        for (int i = 1; i < parts.Length; i++)
        {
            int next = parts[i].IndexOf("\n> ", StringComparison.Ordinal);
            shows.Add(next < 0 ? parts[i] : parts[i].Substring(0, next));
        }
        return shows;
    }

    /// <summary>The saved value of a key, null when it is not saved.</summary>
    private static string Saved(string dir, string key)
    {
        foreach (string line in StartRunner.Saved(dir).Split('\n'))
        {
            string[] fields = line.Split('\t');
            if (fields.Length == 3 && fields[1] == key)
            {
                return fields[2];
            }
        }
        return null;
    }

    [Fact]
    public void FirstRunTutorialGoesFromTheFirstRaceThroughTheNameToTheMap()
    {
        string dir = StartRunner.NewDataDir();
        string output = StartRunner.Run(dir,
            "wait 2", "show",
            "click GoRaceButton", "wait 2", "show",
            // Back on the menu after that race, the tutorial goes on with the sign-in offer.
            "load MainMenu", "wait 1", "show",
            "click SkipFacebookButton", "wait 1", "show",
            "type PlayerNameInput Ann", "click PlayerNameEnterButton", "wait 2", "show",
            "quit");
        List<string> shows = Shows(output);

        Assert.Contains("scene: MainMenu", shows[0]);
        Assert.Contains("label GoRaceButton: Go race!", shows[0]);
        Assert.Contains("scene: " + ZoneManager.GetLevelInfoByLevelNumber(1).MapName, shows[1]);
        Assert.Contains("label SkipFacebookButton: Later", shows[2]);
        Assert.DoesNotContain("GoRaceButton", shows[2]);
        Assert.Contains("label NameMessageBox: What should we call you?", shows[3]);
        Assert.DoesNotContain("SkipFacebookButton", shows[3]);
        Assert.Contains("scene: ZoneSelectionScene", shows[4]);
        Assert.Contains("label HudPlayerName: Ann", shows[4]);
        Assert.Equal("Ann", Saved(dir, "name"));
        Assert.Equal("-1", Saved(dir, FirstTimeTutorialScript.CURRENT_TUTORIAL_KEY));
    }

    [Fact]
    public void MapShowsEnergyAndALevelTapGoesToTheChallengeScreenUnlessTheLevelIsLocked()
    {
        string dir = ReturningPlayer(5, 0);
        string output = StartRunner.Run(dir,
            "wait 2", "click PlayButton", "wait 2", "show",
            "click EnergyButton", "wait 0.1", "show", "click EnergyCloseButton",
            "click Level2", "show", "click RaceLockButton",
            "click Level1", "wait 1", "show",
            "quit");
        List<string> shows = Shows(output);

        Assert.Contains("scene: ZoneSelectionScene", shows[0]);
        Assert.Contains("label HudPlayerName: Player1", shows[0]);
        Assert.Contains("label EnergyHeader: Energy Partly Over!", shows[1]);
        Assert.Matches(@"label EnergyTimeRemaining: \dm :\d\ds", shows[1]);
        Assert.Contains("label RaceLockedMessage:", shows[2]);
        Assert.Contains("scene: ChallengeScene", shows[3]);
        Assert.Equal("5", Saved(dir, "current_energy_points"));
    }

    [Fact]
    public void TappingALockedZoneOpensTheWorldLockPopupAndGemsUnlockTheZone()
    {
        string dir = ReturningPlayer(8, 20);
        int gemsNeeded = MonetaryExchange.Convert("Trophy", "Gems", ZoneManager.GetZoneByName("Zone2").TrophiesToUnlock);
        string output = StartRunner.Run(dir,
            "wait 2", "click PlayButton", "wait 2",
            "click Level4", "show",
            "click Zone2", "show",
            "click FinishNowButton", "wait 1",
            "click Level4", "wait 1", "show",
            "quit");
        List<string> shows = Shows(output);

        Assert.Contains("click refused: no active object 'Level4'", output);
        Assert.Contains("label WorldLockDescription: 30 more trophies required\\nto unlock.", shows[1]);
        Assert.Contains("label WorldLockTrophies: 0 / 30", shows[1]);
        Assert.Contains("label FinishNowButton: " + gemsNeeded, shows[1]);
        Assert.Contains("scene: ChallengeScene", shows[2]);
        Assert.Equal("1", Saved(dir, "Zone2_is_playable"));
        Assert.Equal((20 - gemsNeeded).ToString(), Saved(dir, "current_gems"));
    }

    [Fact]
    public void SettingsKeepSoundMusicAndNameAndResetStartsOverWhileEscapeAsksBeforeQuitting()
    {
        string dir = ReturningPlayer(8, 0);
        string first = StartRunner.Run(dir,
            "wait 2", "click SettingsButton", "show",
            "click SoundButton", "click SoundFxButton", "type PlayerNameInput Bob", "click DoneButton",
            "quit");
        Assert.Contains("label SoundButton: On", Shows(first)[0]);
        Assert.Equal("0", Saved(dir, "IS_BG_MUSIC_ON"));
        Assert.Equal("0", Saved(dir, "IS_SOUND_FX_ON"));
        Assert.Equal("Bob", Saved(dir, "name"));

        string second = StartRunner.Run(dir,
            "wait 2", "key Escape", "show", "answer No", "show",
            "click SettingsButton", "show",
            "click ResetProgressButton", "show", "click OkButton", "click DoneButton",
            "click PlayButton", "show",
            "quit");
        List<string> shows = Shows(second);

        Assert.Contains("alert: Quit: Do you want to quit the game? [Yes/No]", shows[0]);
        Assert.Contains("scene: MainMenu", shows[1]);
        Assert.DoesNotContain("alert:", shows[1]);
        Assert.Contains("label PlayerName: Bob", shows[2]);
        Assert.Contains("label SoundButton: Off", shows[2]);
        Assert.Contains("label SoundFxButton: Off", shows[2]);
        Assert.Contains("label PopupMessage: Are you sure you want to reset all your progress?", shows[3]);
        // After the reset the game starts over: the first-run tutorial again, default name, sound on.
        Assert.Contains("label GoRaceButton: Go race!", shows[4]);
        Assert.Equal("Player1", Saved(dir, "name"));
        Assert.Equal("1", Saved(dir, "IS_BG_MUSIC_ON"));
        Assert.Null(Saved(dir, FirstTimeTutorialScript.CURRENT_TUTORIAL_KEY));
    }
}
