using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// LocalStorage over PlayerPrefs. PlayerPrefs cannot list its keys, so this store keeps its own
/// index of the keys it wrote (with their value type) in one more PlayerPrefs key; DeleteAll and
/// the hash data go through that index. Values are always read back from PlayerPrefs.
/// </summary>
public class DefaultLocalStorage : LocalStorage
{
    private const string _KEY_INDEX = "__local_storage_keys";
    private const char _INDEX_SEPARATOR = '\n';

    /// <summary>
    /// Joins the entries of a string array under one key; it never occurs in a stored entry
    /// (owned characters are stored as "Name:Level", and names hold spaces).
    /// </summary>
    private const char _ARRAY_SEPARATOR = '|';

    private const char _TYPE_INT = 'i';
    private const char _TYPE_FLOAT = 'f';
    private const char _TYPE_STRING = 's';

    private const string _HASH_KEY = "hash_key";

    private SortedDictionary<string, char> _Keys = new SortedDictionary<string, char>(StringComparer.Ordinal);

    /// <summary>
    /// The index text _Keys was read from; when PlayerPrefs hold another (reloaded from disk) the
    /// index is read again.
    /// </summary>
    private string _KeysSource = null;

    public DefaultLocalStorage()
    {

    }

    public override bool GetBool(string key)
    {
        return GetInt(key) != 0;
    }

    public override bool GetBoolOrDefault(string key)
    {
        return HasKey(key) ? GetBool(key) : false;
    }

    public override void SetBool(string key, bool value)
    {
        SetInt(key, value ? 1 : 0);
    }

    public override int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    public override int GetIntOrDefault(string key)
    {
        return HasKey(key) ? GetInt(key) : 0;
    }

    public override void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        AddToIndex(key, _TYPE_INT);
    }

    public override void Increment(string key)
    {
        SetInt(key, GetInt(key) + 1);
    }

    public override float GetFloat(string key)
    {
        return PlayerPrefs.GetFloat(key);
    }

    public override float GetFloatOrDefault(string key)
    {
        return HasKey(key) ? GetFloat(key) : 0f;
    }

    public override void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
        AddToIndex(key, _TYPE_FLOAT);
    }

    public override string GetString(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    public override string GetStringOrDefault(string key)
    {
        return HasKey(key) ? GetString(key) : string.Empty;
    }

    public override void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value ?? string.Empty);
        AddToIndex(key, _TYPE_STRING);
    }

    /// <summary>
    /// The entries SetStringArray packed under the key; empty when the key is missing.
    /// </summary>
    public override string[] GetStringArray(string key)
    {
        string packed = GetStringOrDefault(key);
        if (string.IsNullOrEmpty(packed))
        {
            return new string[0];
        }
        return packed.Split(_ARRAY_SEPARATOR);
    }

    /// <summary>
    /// Packs the entries into one string under the key, which GetStringOrDefault reads as is.
    /// </summary>
    public override void SetStringArray(string key, string[] values)
    {
        SetString(key, values == null ? string.Empty : string.Join(_ARRAY_SEPARATOR.ToString(), values));
    }

    public override bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public override void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
        SortedDictionary<string, char> keys = Keys;
        if (keys.Remove(key))
        {
            WriteIndex();
        }
    }

    /// <summary>
    /// Deletes every key this store wrote.
    /// </summary>
    public override void DeleteAll()
    {
        foreach (string key in Keys.Keys)
        {
            PlayerPrefs.DeleteKey(key);
        }
        _Keys.Clear();
        PlayerPrefs.DeleteKey(_KEY_INDEX);
        _KeysSource = PlayerPrefs.GetString(_KEY_INDEX);
    }

    public override void Save()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// This store keeps no hash, so it only saves.
    /// </summary>
    public override void SaveWithHash()
    {
        Save();
    }

    /// <summary>
    /// This store keeps no hash, so there is nothing to check.
    /// </summary>
    public override void ValidateStorage()
    {
    }

    /// <summary>
    /// Every stored key but "hash_key" with its value, as one JSON object with the keys in ordinal
    /// order, so the same data always gives the same text.
    /// </summary>
    protected string GetSerializeDataForHashJSON()
    {
        StringBuilder json = new StringBuilder();
        json.Append('{');
        bool first = true;
        foreach (KeyValuePair<string, char> entry in Keys)
        {
            if (entry.Key == _HASH_KEY)
            {
                continue;
            }

            if (!first)
            {
                json.Append(',');
            }
            first = false;

            AppendJsonString(json, entry.Key);
            json.Append(':');
            switch (entry.Value)
            {
                case _TYPE_INT:
                    json.Append(PlayerPrefs.GetInt(entry.Key).ToString(CultureInfo.InvariantCulture));
                    break;
                case _TYPE_FLOAT:
                    json.Append(PlayerPrefs.GetFloat(entry.Key).ToString("R", CultureInfo.InvariantCulture));
                    break;
                default:
                    AppendJsonString(json, PlayerPrefs.GetString(entry.Key));
                    break;
            }
        }
        json.Append('}');
        return json.ToString();
    }

    private static void AppendJsonString(StringBuilder json, string value)
    {
        json.Append('"');
        foreach (char c in value)
        {
            switch (c)
            {
                case '"': json.Append("\\\""); break;
                case '\\': json.Append("\\\\"); break;
                case '\n': json.Append("\\n"); break;
                case '\r': json.Append("\\r"); break;
                case '\t': json.Append("\\t"); break;
                default:
                    if (c < ' ' || c > '~')
                    {
                        json.Append("\\u").Append(((int)c).ToString("x4"));
                    }
                    else
                    {
                        json.Append(c);
                    }
                    break;
            }
        }
        json.Append('"');
    }

    /// <summary>
    /// The key index, read again from PlayerPrefs whenever its stored text changed underneath
    /// (PlayerPrefs reloaded from disk).
    /// </summary>
    private SortedDictionary<string, char> Keys
    {
        get
        {
            string stored = PlayerPrefs.GetString(_KEY_INDEX);
            if (stored != _KeysSource)
            {
                _Keys.Clear();
                if (!string.IsNullOrEmpty(stored))
                {
                    foreach (string entry in stored.Split(_INDEX_SEPARATOR))
                    {
                        if (entry.Length > 1)
                        {
                            _Keys[entry.Substring(1)] = entry[0];
                        }
                    }
                }
                _KeysSource = stored;
            }
            return _Keys;
        }
    }

    private void AddToIndex(string key, char type)
    {
        SortedDictionary<string, char> keys = Keys;
        char knownType;
        if (!keys.TryGetValue(key, out knownType) || knownType != type)
        {
            keys[key] = type;
            WriteIndex();
        }
    }

    private void WriteIndex()
    {
        StringBuilder index = new StringBuilder();
        foreach (KeyValuePair<string, char> entry in _Keys)
        {
            if (index.Length > 0)
            {
                index.Append(_INDEX_SEPARATOR);
            }
            index.Append(entry.Value).Append(entry.Key);
        }
        _KeysSource = index.ToString();
        PlayerPrefs.SetString(_KEY_INDEX, _KeysSource);
    }
}
