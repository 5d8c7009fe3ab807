/*
 * Checks core rules on fresh data or a fresh game. Each test sets state through static stores such
 * as LocalStorage, PlayerProfile and Messenger, and reads it back. Where a restart matters,
 * UnityEngine.Engine.Reset (with Quit before it in one test) stands in for relaunching, and
 * PlayerProfile.Refresh reloads the profile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The core's rules: the save-data tamper check, Messenger cleanup, Unix time, the owned
/// characters kept in the profile and the level-section pool.
/// </summary>
public class CoreTests
{
    [Fact]
    public void AlteredSaveDataRaisesTheCorruptedAlert()
    {
        string dir = InProcess.FreshData();
        LocalStorage.Instance.SetInt("is_first_time", 1);
        LocalStorage.Instance.SetInt("coins", 120);
        LocalStorage.Instance.SetString("name", "Racer One");
        // Saved with SaveWithHash, so the unaltered data must pass ValidateStorage after the first
        // restart below.
        LocalStorage.Instance.SaveWithHash();

        // A new start (fresh store object) accepts the data as saved.
        UnityEngine.Engine.Reset();
        PlayerProfile.Refresh();
        new JuneSecuredLocalStorage().ValidateStorage();
        // OpenAlert may be null when no alert is open, so either no alert or one not about
        // corruption passes.
        Assert.True(Etcetera.OpenAlert == null || !Etcetera.OpenAlert.Contains("corrupted"));

        // One value altered in the file on disk.
        string prefsFile = Path.Combine(dir, "playerprefs.txt");
        string text = File.ReadAllText(prefsFile);
        // Asserted first so the Replace below is known to change something: each value sits on a
        // line of key, tab and value, so 120 becomes 999.
        Assert.Contains("coins\t120\n", text);
        File.WriteAllText(prefsFile, text.Replace("coins\t120\n", "coins\t999\n"));

        UnityEngine.Engine.Reset();
        PlayerProfile.Refresh();
        // The altered value loads as written, so it is ValidateStorage, not loading, that reports
        // the mismatch.
        Assert.Equal(999, LocalStorage.Instance.GetInt("coins"));
        new JuneSecuredLocalStorage().ValidateStorage();
        Assert.Contains("Your data has been corrupted!", Etcetera.OpenAlert);
        // Answers the alert with OK, so it is not left open.
        Etcetera.Answer("OK");
    }

    [Fact]
    public void CleanupKeepsOnlyPermanentListeners()
    {
        InProcess.FreshData();
        int sceneCalls = 0;
        int keptCalls = 0;
        Messenger.AddListener("CoreTests_SceneEvent", () => sceneCalls++);
        Messenger.AddListener<int>("CoreTests_KeptEvent", n => keptCalls += n);
        // Only the int event is marked permanent, so after Cleanup it alone keeps its listener.
        Messenger.MarkAsPermanent("CoreTests_KeptEvent");

        Messenger.Cleanup();
        Messenger.Broadcast("CoreTests_SceneEvent");
        Messenger.Broadcast("CoreTests_KeptEvent", 2);
        // A broadcast that nobody listens to must return without throwing, or the test fails here.
        Messenger.Broadcast("CoreTests_NobodyListens", 1f);

        Assert.Equal(0, sceneCalls);
        // The kept listener ran once and added the broadcast value 2; the scene listener did not
        // run at all.
        Assert.Equal(2, keptCalls);
    }

    [Fact]
    public void UnixTimestampRoundTripsLocalNow()
    {
        InProcess.FreshData();
        DateTime now = DateTime.Now;
        // The int cast drops fractions of a second, hence the one-second tolerance below.
        DateTime back = Util.FromUnixTimestamp((int)Util.ToUnixTimestamp(now));

        Assert.True(Math.Abs((now - back).TotalSeconds) < 1.0);
        // FromUnixTimestamp gives local time, which is why it is compared with DateTime.Now.
        Assert.Equal(DateTimeKind.Local, back.Kind);
        // The Unix epoch given in UTC is zero whatever the local time zone.
        Assert.Equal(0L, Util.ToUnixTimestamp(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)));
    }

    [Fact]
    public void OwnedCharactersSurviveSaveAndReload()
    {
        InProcess.FreshData();
        PlayerProfile.CharactersOwnedTuple = new Tuple<string, int>[]
        {
            new Tuple<string, int>("Santa", 1),
            new Tuple<string, int>("Wonder Kona", 3)
        };
        // Santa goes from level 1 to 2 before the save; the reload must show 2 and keep the order
        // Santa, Wonder Kona.
        PlayerProfile.UpgradeCharacterLevel("Santa", 2);
        PlayerProfile.Save();
        UnityEngine.Engine.Quit();

        UnityEngine.Engine.Reset();
        PlayerProfile.Refresh();
        Tuple<string, int>[] owned = PlayerProfile.CharactersOwnedTuple;

        Assert.Equal(2, owned.Length);
        Assert.Equal("Santa", owned[0].First);
        Assert.Equal(2, owned[0].Second);
        Assert.Equal("Wonder Kona", owned[1].First);
        Assert.Equal(3, PlayerProfile.GetCharacterLevel("Wonder Kona"));
        Assert.True(PlayerProfile.IsCharacterPurchased("Wonder Kona"));
    }

    [Fact]
    public void CharacterBoughtAfterAStartJoinsTheOwnedOnes()
    {
        InProcess.FreshGame();
        PlayerProfile.Initialize();
        PlayerProfile.Refresh();
        // Santa is never added in this test, so the first assert shows the starting character
        // stays owned when another is bought after the profile is loaded.
        PlayerProfile.AddCharacterToInventory(CharacterManager.GetCharacterByName("Bruce"));
        PlayerProfile.Refresh();

        Assert.True(PlayerProfile.IsCharacterPurchased("Santa"));
        Assert.True(PlayerProfile.IsCharacterPurchased("Bruce"));
    }

    [Fact]
    public void SectionsMadeWhenTheirPoolIsEmptyArePooledWhenReturned()
    {
        InProcess.FreshGame();
        // One prefab list holding a single section named Section; Engine.Step runs a frame before
        // any request.
        ObjectPoolExtended pool = new GameObject("Pool").AddComponent<ObjectPoolExtended>();
        LevelStruct level = new LevelStruct();
        level.m_LevelSectionList = new List<GameObject>
        {
            Engine.Asset(() => new GameObject("Section"))
        };
        pool.m_ObjectPrefabs = new List<LevelStruct> { level };
        Engine.Step();

        // The pool is empty, so both requests make a new section.
        foreach (Func<GameObject> request in new Func<GameObject>[]
            { () => pool.GetObjectForType("Section", false), () => pool.GetRandomLevelSection(0) })
        {
            GameObject section = request();
            // Returning a section deactivates it, and a later request with true must give back
            // that same object rather than a new one.
            pool.PoolObject(section);
            Assert.False(section.activeSelf);
            Assert.Same(section, pool.GetObjectForType("Section", true));
        }
    }
}
