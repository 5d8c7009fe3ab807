/*
 * The first five tests prepare a save, run the started game through typed commands with
 * StartRunner, and compare the captured screens and saved keys. The settings test runs twice on
 * one save, so its second run sees what the first one kept. The last three tests build objects
 * in-process on a fresh game or data folder, step the engine by hand and read component fields
 * directly. The culture test restores the current culture in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs of the first scenes, run through the start as a player types them: the boot and the first-run
/// tutorial, the map (energy, level taps, the world-lock popup) and the main menu's settings, reset and back key;
/// then, in-process, the energy clock and popup, the player widget and the zone unlock timer.
/// </summary>
public class MenuJobsTests
{
    [Fact]
    public void FirstRunTutorialGoesFromTheFirstRaceThroughTheNameToTheMap()
    {
        // A new, empty data folder, so the game starts on its first run.
        string dir = StartRunner.NewDataDir();
        // Five screens are captured: the menu's Go race offer, the first race, the sign-in offer
        // back on the menu, the name prompt after Later, and the map once the name is entered.
        string output = StartRunner.Run(dir,
            "wait 2", "show",
            "click GoRaceButton", "wait 2", "show",
            // Back on the menu after that race, the tutorial goes on with the sign-in offer.
            "load MainMenu", "wait 1", "show",
            "click SkipFacebookButton", "wait 1", "show",
            "type PlayerNameInput Ann", "click PlayerNameEnterButton", "wait 2", "show",
            "quit");
        List<string> shows = StartRunner.Shows(output);

        Assert.Contains("scene: MainMenu", shows[0]);
        Assert.Contains("label GoRaceButton: Go race!", shows[0]);
        Assert.Contains("scene: " + ZoneManager.GetLevelInfoByLevelNumber(1).MapName, shows[1]);
        Assert.Contains("label SkipFacebookButton: Later", shows[2]);
        // The Go race offer is gone once the tutorial has moved on.
        Assert.DoesNotContain("GoRaceButton", shows[2]);
        Assert.Contains("label NameMessageBox: What should we call you?", shows[3]);
        Assert.DoesNotContain("SkipFacebookButton", shows[3]);
        Assert.Contains("scene: ZoneSelectionScene", shows[4]);
        Assert.Contains("label HudPlayerName: Ann", shows[4]);
        Assert.Equal("Ann", StartRunner.Saved(dir, "name"));
        // The tutorial key is saved as -1 once the first run is over.
        Assert.Equal("-1", StartRunner.Saved(dir, FirstTimeTutorialScript.CURRENT_TUTORIAL_KEY));
    }

    [Fact]
    public void MapShowsEnergyAndALevelTapGoesToTheChallengeScreenUnlessTheLevelIsLocked()
    {
        // A returning player with 5 energy points and no gems.
        string dir = StartRunner.ReturningPlayer(5, 0);
        // Level 2 is locked for this player: tapping it shows the lock message, and RaceLockButton
        // closes that message before level 1 is tapped.
        string output = StartRunner.Run(dir,
            "wait 2", "click PlayButton", "wait 2", "show",
            "click EnergyButton", "wait 0.1", "show", "click EnergyCloseButton",
            "click Level2", "show", "click RaceLockButton",
            "click Level1", "wait 1", "show",
            "quit");
        List<string> shows = StartRunner.Shows(output);

        Assert.Contains("scene: ZoneSelectionScene", shows[0]);
        Assert.Contains("label HudPlayerName: Player1", shows[0]);
        Assert.Contains("label EnergyHeader: Energy Partly Over!", shows[1]);
        // The remaining time reads like 6m :59s, with one minute digit and two second digits.
        Assert.Matches(@"label EnergyTimeRemaining: \dm :\d\ds", shows[1]);
        Assert.Contains("label RaceLockedMessage:", shows[2]);
        Assert.Contains("scene: ChallengeScene", shows[3]);
        // No race was started, so the 5 points are still saved.
        Assert.Equal("5", StartRunner.Saved(dir, "current_energy_points"));
    }

    [Fact]
    public void TappingALockedZoneOpensTheWorldLockPopupAndGemsUnlockTheZone()
    {
        // 20 gems, which the test expects to cover the zone's unlock price.
        string dir = StartRunner.ReturningPlayer(8, 20);
        // The price expected on FinishNowButton, converted from Zone2's trophy requirement.
        int gemsNeeded = MonetaryExchange.Convert("Trophy", "Gems", ZoneManager.GetZoneByName("Zone2").TrophiesToUnlock);
        string output = StartRunner.Run(dir,
            "wait 2", "click PlayButton", "wait 2",
            "click Level4", "show",
            "click Zone2", "show",
            "click FinishNowButton", "wait 1",
            "click Level4", "wait 1", "show",
            "quit");
        List<string> shows = StartRunner.Shows(output);

        // Level 4 lies in the locked zone, so its button is not active and the click is refused,
        // leaving the first show on the plain map.
        Assert.Contains("click refused: no active object 'Level4'", output);
        // The label holds a backslash followed by n as text, hence the doubled backslash in the
        // expected string.
        Assert.Contains("label WorldLockDescription: 30 more trophies required\\nto unlock.", shows[1]);
        Assert.Contains("label WorldLockTrophies: 0 / 30", shows[1]);
        Assert.Contains("label FinishNowButton: " + gemsNeeded, shows[1]);
        Assert.Contains("scene: ChallengeScene", shows[2]);
        // Paying in gems marks the zone playable and takes the price from the saved gems.
        Assert.Equal("1", StartRunner.Saved(dir, "Zone2_is_playable"));
        Assert.Equal((20 - gemsNeeded).ToString(), StartRunner.Saved(dir, "current_gems"));
    }

    [Fact]
    public void SettingsKeepSoundMusicAndNameAndResetStartsOverWhileEscapeAsksBeforeQuitting()
    {
        string dir = StartRunner.ReturningPlayer(8, 0);
        // The show is taken before the toggles, so sound still reads On; Done then saves both
        // toggles off and the name Bob.
        string first = StartRunner.Run(dir,
            "wait 2", "click SettingsButton", "show",
            "click SoundButton", "click SoundFxButton", "type PlayerNameInput Bob", "click DoneButton",
            "quit");
        Assert.Contains("label SoundButton: On", StartRunner.Shows(first)[0]);
        Assert.Equal("0", StartRunner.Saved(dir, "IS_BG_MUSIC_ON"));
        Assert.Equal("0", StartRunner.Saved(dir, "IS_SOUND_FX_ON"));
        Assert.Equal("Bob", StartRunner.Saved(dir, "name"));

        // Escape asks before quitting and No leaves the menu in place; the settings show what the
        // first run saved; Ok on the reset confirmation wipes the progress.
        string second = StartRunner.Run(dir,
            "wait 2", "key Escape", "show", "answer No", "show",
            "click SettingsButton", "show",
            "click ResetProgressButton", "show", "click OkButton", "click DoneButton",
            "click PlayButton", "show",
            "quit");
        List<string> shows = StartRunner.Shows(second);

        Assert.Contains("alert: Quit: Do you want to quit the game? [Yes/No]", shows[0]);
        Assert.Contains("scene: MainMenu", shows[1]);
        Assert.DoesNotContain("alert:", shows[1]);
        Assert.Contains("label PlayerName: Bob", shows[2]);
        Assert.Contains("label SoundButton: Off", shows[2]);
        Assert.Contains("label SoundFxButton: Off", shows[2]);
        Assert.Contains("label PopupMessage: Are you sure you want to reset all your progress?", shows[3]);
        // After the reset the game starts over: the first-run tutorial again, default name, sound on.
        Assert.Contains("label GoRaceButton: Go race!", shows[4]);
        Assert.Equal("Player1", StartRunner.Saved(dir, "name"));
        Assert.Equal("1", StartRunner.Saved(dir, "IS_BG_MUSIC_ON"));
        // After the reset, the tutorial key is gone from the save rather than set to -1.
        Assert.Null(StartRunner.Saved(dir, FirstTimeTutorialScript.CURRENT_TUTORIAL_KEY));
    }

    [Fact]
    public void SignedInPlayerWithNoFriendsSeesTheNoFriendsLineOnAZoneWhoseTimerOutlivedItsTrophies()
    {
        // Zone2's unlock timer is started a day in the past on a player holding no trophies.
        string dir = StartRunner.ReturningPlayer(8, 0);
        // The unlock timer ran out on trophies the player no longer holds (online progress taken since).
        ZoneManager.GetZoneByName("Zone2").StartUnlocking(DateTime.Now.AddDays(-1));
        // Saves the in-process change with its hash into the player's save before the started game
        // reads it.
        LocalStorage.Instance.SaveWithHash();
        Dictionary<string, string> account = new Dictionary<string, string>
        {
            ["GAME_API_URL"] = GameServer.Server.Start(),
            ["GAME_FB_USER"] = "lonely_" + Guid.NewGuid().ToString("N").Substring(0, 12),
        };
        // The player signs in from the world-lock popup as a new random account on the server
        // started by the test.
        string output = StartRunner.Run(dir, account, "wait 2", "click PlayButton", "wait 2",
            "click Zone2", "click WorldLockFacebookButton", "wait 2", "show", "quit");
        string popup = StartRunner.Shows(output)[0];

        // The zone still asks for all 30 trophies, even though its timer ran out a day ago.
        Assert.Contains("label WorldLockDescription: 30 more trophies required\\nto unlock.", popup);
        Assert.Contains("label WorldLockNoFriends: None of your friends is in this world yet.", popup);
    }

    [Fact]
    public void EnergyClockAddsOnePointPerIntervalAndThePopupOffersRefillOnceEnergyIsSpent()
    {
        InProcess.FreshGame();
        PlayerProfile.MaxEnergyPoints = 8;
        PlayerProfile.TimeToRefill = 7;
        PlayerProfile.CurrentEnergyPoints = 3;
        // 8 minutes have passed since the last refill against an interval of 7, which the test
        // expects to count as one whole interval, so 3 points become 4.
        PlayerProfile.LastPlayedTime = PlayerProfile.LastEnergyRefillTime = DateTime.Now.AddMinutes(-8);
        Build.Fill(Build.Obj("EnergyManager", null, typeof(EnergyManager)));
        // Five engine steps give the energy manager frames in which to apply the elapsed time.
        for (int i = 0; i < 5; i++)
        {
            Engine.Step();
        }
        Assert.Equal(4, PlayerProfile.CurrentEnergyPoints);

        GameObject popupObject = Build.Obj("EnergyPopup", null, typeof(EnergyPopupScript));
        EnergyPopupScript popup = popupObject.GetComponent<EnergyPopupScript>();
        // The progress bar is attached before Fill runs on the popup.
        popup.m_ProgressBar = Build.Obj("EnergyProgress", popupObject.transform, typeof(UISlider));
        Build.Fill(popupObject);
        // Energy is first full at 8, then one point is spent; the buttons are checked after the
        // second refresh.
        PlayerProfile.CurrentEnergyPoints = 8;
        popup.Refresh();
        PlayerProfile.CurrentEnergyPoints = 7;
        popup.Refresh();
        // With energy below the maximum, the popup shows both the refill button and the
        // ask-a-friend button.
        Assert.True(popup.m_RefillButton.activeSelf && popup.m_AskFriendButton.activeSelf);
    }

    [Fact]
    public void PlayerWidgetShowsTheNameAndCharacterItIsGiven()
    {
        InProcess.FreshGame();
        GameObject widgetObject = Build.Fill(Build.Obj("PlayerInfo", null, typeof(PlayerInfoWidget)));
        PlayerInfoWidget widget = widgetObject.GetComponent<PlayerInfoWidget>();
        // The name and character are passed in directly rather than read from the profile.
        widget.SetPlayerWidgetInfo("Ann", "Bruce");
        // One engine step runs before the label and sprite are read.
        Engine.Step();

        Assert.Equal("Ann", widget.m_PlayerName.text);
        Assert.Equal("Bruce", widget.m_PlayerCharacter.spriteName);
    }

    [Fact]
    public void UnlockTimerStartedInTheAfternoonReadsBackUnderACultureWithoutAmPm()
    {
        InProcess.FreshData();
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo noDesignator = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        // Empty AM and PM designators on an otherwise invariant culture.
        noDesignator.DateTimeFormat.AMDesignator = noDesignator.DateTimeFormat.PMDesignator = "";
        // 15:00 today, an afternoon hour that must read back as 15:00 and not as 03:00.
        DateTime afternoon = DateTime.Today.AddHours(15);
        try
        {
            CultureInfo.CurrentCulture = noDesignator;
            ZoneManager.GetZoneByName("Zone2").StartUnlocking(afternoon);
            // The saved unlock time reads back as the same moment under this culture.
            Assert.Equal(afternoon, ZoneManager.GetZoneByName("Zone2").UnlockTimestamp);
        }
        finally
        {
            // Restores the culture so that later tests run under the one they started with.
            CultureInfo.CurrentCulture = culture;
        }
    }
}
