/*
 * Static helpers over LocalStorage for per-level keys. They cover unlock flags stored as 1 or 0
 * under "{zone}_{level}_unlocked", unlocking with gems, and best-position checks.
 */
using UnityEngine;

public class LevelManager {
    public static string GetLevelKey(string levelKeyFormat, LevelInfo level) {
        return string.Format(levelKeyFormat, level.Zone.Name, level.LevelNumber);
    }

    public static bool UnLockLevelUsingGems(LevelInfo level) {
        // Gems are spent only if the level is still locked and the balance covers the cost;
        // otherwise nothing changes and the method returns false.
        if (!level.IsUnlocked && (PlayerProfile.CurrentGems >= level.GemsToUnlock)) {
            PlayerProfile.CurrentGems -= level.GemsToUnlock;
            SetLevelUnlocked(level.Zone.Name, level.LevelNumber, true);
            return true;
        }
        return false;
    }

    public static bool IsLevelUnlocked(string zoneName, int levelNumber) {
        return LocalStorage.Instance.GetInt(string.Format("{0}_{1}_unlocked", zoneName, levelNumber)) == 1;
    }

    public static void SetLevelUnlocked(string zoneName, int levelNumber, bool status) {
        LocalStorage.Instance.SetInt(string.Format("{0}_{1}_unlocked", zoneName, levelNumber), status ? 1 : 0);
        LocalStorage.Instance.SetInt("current_level", ZoneManager.CurrentLevelNumber);
        PlayerProfile.MarkAsDirty();
    }

    public static bool HasAchievedPosition(string zoneName, int levelNumber, int position) {
        string key = string.Format("{0}_{1}_position", zoneName, levelNumber);
        // With no stored position, the target counts as not reached. Otherwise a stored 2 meets a
        // target of 3.
        return LocalStorage.Instance.HasKey(key) ? LocalStorage.Instance.GetInt(key) <= position : false;
    }
}
