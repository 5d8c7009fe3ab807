using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The shared start of the in-process tests: a fresh data folder under a reset engine, and the
/// managers the game code reaches.
/// </summary>
public static class InProcess
{
    /// <summary>
    /// Points the game at a new, empty data folder, resets the engine onto it and drops the scene
    /// listeners and the profile's cached values. Returns the folder.
    /// </summary>
    public static string FreshData()
    {
        string dir = Path.Combine(Path.GetTempPath(), "inprocess_tests_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        Engine.Reset();
        Messenger.Cleanup();
        PlayerProfile.Refresh();
        return dir;
    }

    /// <summary>
    /// FreshData, then the FlurrySessionManager and GameManager without GameManager's delayed
    /// start-up (services, scene reload), nobody signed in.
    /// </summary>
    public static GameManager FreshGame()
    {
        FreshData();
        new GameObject("FlurrySessionManager").AddComponent<FlurrySessionManager>();
        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.CancelInvoke("LoadGameDetails");
        manager.Facebook = new FacebookSDK();
        return manager;
    }
}
