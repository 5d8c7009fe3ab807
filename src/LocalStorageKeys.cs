using UnityEngine;

/// <summary>
/// Key formats shared by the code that reads and writes LocalStorage.
/// </summary>
public static class LocalStorageKeys
{
    /// <summary>
    /// Per-level key prefix, formatted with the zone name and the level number (as
    /// "{0}_{1}_best_time" and the other per-level keys); a column name follows it.
    /// </summary>
    public const string LEVEL_FORMAT = "{0}_{1}_";
}
