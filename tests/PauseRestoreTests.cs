using System.Collections.Generic;
using Xunit;

/// <summary>
/// Leaving the app and coming back (the start's pause and resume) in a race and on the map, and restoring
/// purchases from the main menu's settings, run through the start as a player types them.
/// </summary>
public class PauseRestoreTests
{
    [Fact]
    public void PauseAndResumeInARaceLeaveTheRacePausedWithItsMenu()
    {
        string dir = StartRunner.ReturningPlayer(8, 0);
        string output = StartRunner.Run(dir,
            "wait 2", "click PlayButton", "wait 2", "click Level1", "wait 3", "click PlayButton", "wait 8",
            "pause", "resume", "show", "wait 2", "show",
            "quit");
        List<string> shows = StartRunner.Shows(output);

        Assert.Contains("scene: Woodland1", shows[0]);
        Assert.Contains("label PauseTitle: Paused", shows[1]);
        Assert.Equal(shows[0], shows[1]);
    }

    [Fact]
    public void PauseOnTheMapSavesAndSchedulesTheEnergyNotificationAndResumeChecksTheSave()
    {
        string dir = StartRunner.ReturningPlayer(5, 0);
        string output = StartRunner.Run(dir, "wait 2", "click PlayButton", "wait 2", "show", "pause", "resume", "quit");

        int pause = output.IndexOf("> pause"), resume = output.IndexOf("> resume");

        Assert.Contains("scene: ZoneSelectionScene", StartRunner.Shows(output)[0]);
        Assert.InRange(output.IndexOf("Scheduled EnergyNotification"), pause, resume);
        // The resume's hash check passes only if the pause saved the new notification id with a new hash.
        Assert.Contains("PlayerPrefs hash matches", output.Substring(resume));
        Assert.Contains("[InAppPurchaseManager] RequestProductData", output.Substring(resume));
    }

    [Fact]
    public void RestoreCancelledStartsNothingAndAnsweredOnALaterFrameTheMenuTakesTapsAgain()
    {
        string dir = StartRunner.ReturningPlayer(8, 0);
        string output = StartRunner.Run(dir,
            "wait 2", "click SettingsButton", "click RestorePurchasesButton", "answer Cancel", "frames 1", "show",
            "click RestorePurchasesButton", "answer I Understand", "show",
            "frames 1", "show", "answer Ok", "click DoneButton", "click PlayButton", "wait 2", "show",
            "quit");
        List<string> shows = StartRunner.Shows(output);

        // Cancel starts no restore.
        Assert.DoesNotContain("alert:", shows[0]);
        Assert.DoesNotContain("alert:", shows[1]);
        Assert.Contains("alert: Restore Successful", shows[2]);
        Assert.Contains("scene: ZoneSelectionScene", shows[3]);
        Assert.DoesNotContain("click refused", output);
    }
}
