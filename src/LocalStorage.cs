/*
 * Declares the game's save store as typed getters and setters per key, plus key removal, saving
 * and validation, all left to a subclass. Instance creates one JuneSecuredLocalStorage on first
 * access and returns that same object afterwards, so every caller reads and writes through one
 * shared store.
 */
using UnityEngine;

/// <summary>
/// The game's save store. Instance is the hash-checked store over PlayerPrefs. A key that was
/// never written reads as 0, false or "".
/// </summary>
public abstract class LocalStorage
{
    /// <summary>
    /// Null until the first read of Instance; nothing in this class sets it back to null.
    /// </summary>
    private static LocalStorage _Instance = null;

    public static LocalStorage Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new JuneSecuredLocalStorage();
            }
            return _Instance;
        }
    }

    /// <summary>
    /// Each value type has a plain Get, an OrDefault Get and a Set; how the two Gets differ is
    /// decided by the subclass.
    /// </summary>
    public abstract bool GetBool(string key);
    public abstract bool GetBoolOrDefault(string key);
    public abstract void SetBool(string key, bool value);

    public abstract int GetInt(string key);
    public abstract int GetIntOrDefault(string key);
    public abstract void SetInt(string key, int value);
    public abstract void Increment(string key);

    public abstract float GetFloat(string key);
    public abstract float GetFloatOrDefault(string key);
    public abstract void SetFloat(string key, float value);

    public abstract string GetString(string key);
    public abstract string GetStringOrDefault(string key);
    public abstract void SetString(string key, string value);

    public abstract string[] GetStringArray(string key);
    public abstract void SetStringArray(string key, string[] values);

    public abstract bool HasKey(string key);
    public abstract void DeleteKey(string key);
    public abstract void DeleteAll();

    /// <summary>
    /// Writes pending changes to disk.
    /// </summary>
    public abstract void Save();
    public abstract void SaveWithHash();
    public abstract void ValidateStorage();
}
