/*
 * Runs the game through StartRunner with a comma-separated friend list under GAME_FB_FRIENDS, then
 * checks the printed output and the saved owned characters. One two-friend run is made lazily and
 * shared by three tests. The three-friend offer gets its own run as a returning player.
 */
using System;
using System.Collections.Generic;
using Xunit;

/// <summary>
/// The Facebook invite and share dialogs, run through the start with the account's friends in GAME_FB_FRIENDS: the
/// offer's invite (3 friends give the offered character, fewer give nothing), the leaderboard's invite and the
/// results screen's share.
/// </summary>
public class FacebookDialogTests
{
    /// <summary>A new user with two friends: shares the tutorial race, tries the offer, then invites from the leaderboard.</summary>
    static readonly Lazy<(string Output, string Dir)> s_TwoFriendsRun = new Lazy<(string Output, string Dir)>(() =>
    {
        string dir = StartRunner.NewDataDir();
        // In order, it shares the tutorial race from its results screen, names the player, opens
        // and closes the offer's invite, then invites from the leaderboard.
        string output = RunWithFriends("f1,f2", dir,
            "wait 5", "click GoRaceButton", "wait 5", "click GreatButton", "wait 45",
            "click FacebookShareButton", "wait 1", "click NextButton", "wait 5",
            "type PlayerNameInput Ann", "click PlayerNameEnterButton", "wait 3",
            "click OfferButton", "wait 1", "click InviteFriendsButton", "wait 3", "show",
            "click OfferCloseButton", "wait 1", "click BackButton", "wait 2",
            "click FriendsButton", "wait 2", "click InviteButton", "wait 1",
            "quit");
        // The data folder is returned with the output so tests can read saved values after the
        // run.
        return (output, dir);
    });

    static string RunWithFriends(string friends, string dir, params string[] commands)
    {
        // Passes the friend list under the GAME_FB_FRIENDS key along with the commands.
        return StartRunner.Run(dir, new Dictionary<string, string> { ["GAME_FB_FRIENDS"] = friends }, commands);
    }

    [Fact]
    public void OfferInviteWithThreeFriendsGivesTheOfferedCharacter()
    {
        string dir = StartRunner.ReturningPlayer(8, 0);
        string output = RunWithFriends("f1,f2,f3", dir,
            "wait 2", "click PlayButton", "wait 2", "click OfferButton", "wait 1",
            "click OfferFacebookButton", "wait 2", "click InviteFriendsButton", "wait 3", "show",
            "click Bruce", "wait 1", "show",
            "quit");
        List<string> shows = StartRunner.Shows(output);

        // Three friends reach the offer's threshold.
        Assert.Contains("[FacebookCombo] Invite dialog offers f1, f2, f3", output);
        Assert.Contains("scene: StoreMyCharactersScene", shows[0]);
        // The newline and two-space indent follow the show format, so Bruce's Status label must
        // come straight after his name label.
        Assert.Contains("label Bruce: Bruce\n  label Status: Select\n", shows[0]);
        Assert.Contains("label Bruce: Bruce\n  label Status: Selected", shows[1]);
        // Owned characters are saved as name:level pairs joined by a bar, so Bruce joins at level
        // 2 beside the starting Santa.
        Assert.Equal("Santa:1|Bruce:2", StartRunner.Saved(dir, "characters_owned"));
    }

    [Fact]
    public void OfferInviteWithTwoFriendsGivesNothing()
    {
        var run = s_TwoFriendsRun.Value;

        Assert.Contains("label OfferMessage: Invite at least 3 or more friends to avail this offer", StartRunner.Shows(run.Output)[0]);
        // Two friends fall short of three, so only Santa stays owned.
        Assert.Equal("Santa:1", StartRunner.Saved(run.Dir, "characters_owned"));
    }

    [Fact]
    public void LeaderboardInviteReportsTheFriendsInvited()
    {
        // The lines must follow the click exactly in this order with nothing between them, and the
        // invited friends are joined by a bar.
        Assert.Contains("> click InviteButton\nFacebook Invite\n[FacebookSDK] Invite dialog\n[FacebookCombo] Invite dialog offers f1, f2\nInvite sent to: f1|f2", s_TwoFriendsRun.Value.Output);
    }

    [Fact]
    public void ResultsShareSignsInAndPrintsThePost()
    {
        string output = s_TwoFriendsRun.Value.Output;
        // The search starts at the share click, so the sign-in and post lines must come after it.
        string share = output.Substring(output.IndexOf("> click FacebookShareButton", StringComparison.Ordinal));

        Assert.Contains("[FacebookCombo] Signed in as Test Player (100001)", share);
        Assert.Contains("[FacebookCombo] Test Player (100001) posted: Come and race me!", share);
    }
}
