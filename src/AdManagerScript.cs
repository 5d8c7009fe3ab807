using System;

/// <summary>
/// The ad flow after a race and from the map: picks the ad for the results screen, opens the
/// interactive ad scene when one is due, and on its close goes where the player was heading.
/// </summary>
public class AdManagerScript
{
    /// <summary>
    /// The interactive ad's first scene; its cut-scenes end in CloseAd.
    /// </summary>
    const string AD_SCENE = "GameScreen";

    /// <summary>
    /// Ad codes cycle over this many finished races.
    /// </summary>
    const int AD_CYCLE = 10;

    /// <summary>
    /// Codes for which the results screen shows its interstitial; the other races of the cycle
    /// get the interactive ad when the player leaves the results screen.
    /// </summary>
    static readonly int[] INTERSTITIAL_AD_CODES = { 1, 4, 5, 7, 8 };

    /// <summary>
    /// The ad code of the latest finished race, 1 to AD_CYCLE, e.g. the 12th race gives 2.
    /// </summary>
    public static int AdToShow()
    {
        int raceCount = Math.Max(1, Settings.RaceCountForDFPandNative);
        return ((raceCount - 1) % AD_CYCLE) + 1;
    }

    static bool IsInteractiveAdDue
    {
        get
        {
            // No need to promote the partner game once it is installed.
            return Settings.IsAdEnabled && !Util.Contains(INTERSTITIAL_AD_CODES, AdToShow()) && !GameManager.Instance.IsNinJumpDashInstalled;
        }
    }

    /// <summary>
    /// Called by the results screen's "Play again" and "Next" once GameManager's flags are set.
    /// </summary>
    public static void ShowAd()
    {
        if (IsInteractiveAdDue)
        {
            Util.Log("[AdManagerScript] ShowAd - interactive ad");
            GameManager.Instance.ChangeGameState(GameState.InteractiveNinjaAd);
            GameEvents.LogEvent(GameEvents.Events.NJDashAdShown);
            SceneManager.PushScene(AD_SCENE, true);
        }
        else
        {
            CloseAd();
        }
    }

    /// <summary>
    /// After "Next" the map, after "Play again" the same level again (one energy point, as from the
    /// challenge screen), and from the map's ad button back to the map.
    /// </summary>
    public static void CloseAd()
    {
        Util.Log("[AdManagerScript] CloseAd");
        GameManager.Instance.ChangeGameState(GameState.Menu);
        bool isAdSceneOpen = SceneManager.CurrentScene == AD_SCENE;

        if (!GameManager.Instance.didStartAdAfterRace)
        {
            SceneManager.PopScene(true);
        }
        else if (GameManager.Instance.didTapNextAfterRace)
        {
            GameManager.Instance.m_LobbyPlayers.Clear();
            SceneManager.PopSceneTo("ZoneSelectionScene", true);
        }
        else
        {
            if (isAdSceneOpen)
            {
                SceneManager.RemoveTopSceneFromStack();
            }

            if (PlayerProfile.CurrentEnergyPoints == PlayerProfile.MaxEnergyPoints)
            {
                PlayerProfile.LastEnergyRefillTime = DateTime.Now;
            }
            PlayerProfile.CurrentEnergyPoints--;
            PlayerProfile.LastPlayedTime = DateTime.Now;

            GameManager.Instance.ChangeGameState(GameState.GamePlay);
            GameManager.Instance.ChangeLevel(GameManager.Instance.m_CurrentGamePlayLevelNumber);
        }
    }
}
