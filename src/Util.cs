using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

/// <summary>
/// Shared helpers: logging, XML data resources, Unix time, small collection helpers, hashing,
/// device details and the web requests JuneAPI runs as coroutines.
/// </summary>
public static class Util
{
    private static readonly DateTime _UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static void Log(object message)
    {
        Debug.Log(message);
    }

    /// <summary>
    /// Reads the XML text asset of that name from Resources into a T. A missing resource gives
    /// null (the default of T).
    /// </summary>
    public static T DeSerializeFromResource<T>(string name)
    {
        TextAsset textAsset = Resources.Load<TextAsset>(name);
        if (textAsset == null)
        {
            Log("[Util] Resource not found - " + name);
            return default(T);
        }

        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StringReader reader = new StringReader(textAsset.text))
        {
            return (T)serializer.Deserialize(reader);
        }
    }

    /// <summary>
    /// Seconds since 1970-01-01 UTC. A local time (DateTime.Now) is converted to UTC first.
    /// </summary>
    public static long ToUnixTimestamp(DateTime value)
    {
        return (long)Math.Floor((value.ToUniversalTime() - _UNIX_EPOCH).TotalSeconds);
    }

    /// <summary>
    /// The local time of a Unix timestamp, so it compares with DateTime.Now.
    /// </summary>
    public static DateTime FromUnixTimestamp(int timestamp)
    {
        return _UNIX_EPOCH.AddSeconds(timestamp).ToLocalTime();
    }

    public static int CurrentUTCTimestamp
    {
        get { return (int)ToUnixTimestamp(DateTime.UtcNow); }
    }

    public static void AddElementToArray<T>(ref T[] array, T element)
    {
        if (array == null)
        {
            array = new T[0];
        }

        Array.Resize(ref array, array.Length + 1);
        array[array.Length - 1] = element;
    }

    public static bool Contains<T>(T[] array, T element)
    {
        return array != null && Array.IndexOf(array, element) >= 0;
    }

    /// <summary>
    /// Returns a shuffled copy; the given collection is left as it is.
    /// </summary>
    public static List<T> Shuffle<T>(IEnumerable<T> list)
    {
        List<T> shuffled = new List<T>(list);
        for (int i = shuffled.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T temp = shuffled[i];
            shuffled[i] = shuffled[j];
            shuffled[j] = temp;
        }
        return shuffled;
    }

    /// <summary>
    /// Not an extension method, so it never competes with LINQ's FirstOrDefault.
    /// </summary>
    public static T FirstOrDefault<T>(IEnumerable<T> source, Func<T, bool> predicate)
    {
        foreach (T item in source)
        {
            if (predicate(item))
            {
                return item;
            }
        }
        return default(T);
    }

    public static List<T> FilterList<T>(this IEnumerable<T> source, Func<T, bool> predicate)
    {
        List<T> filtered = new List<T>();
        foreach (T item in source)
        {
            if (predicate(item))
            {
                filtered.Add(item);
            }
        }
        return filtered;
    }

    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (T item in source)
        {
            action(item);
        }
    }

    /// <summary>
    /// SHA1 of the UTF-8 text as lower-case hex, safe as a file name.
    /// </summary>
    public static string SHA1Encode(string text)
    {
        using (SHA1 sha = SHA1.Create())
        {
            byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
            StringBuilder builder = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                builder.Append(b.ToString("x2"));
            }
            return builder.ToString();
        }
    }

    public static string DeviceId
    {
        get { return SystemInfo.deviceUniqueIdentifier; }
    }

    public static string DeviceModel
    {
        get { return SystemInfo.deviceModel; }
    }

    /// <summary>
    /// Runs a GET request and hands the finished WWW to the callback.
    /// </summary>
    public static IEnumerator ExecuteGetCommand(string url, Action<WWW> callback)
    {
        WWW www = new WWW(url);
        yield return www;

        if (callback != null)
        {
            callback(www);
        }
    }

    /// <summary>
    /// POSTs the JSON text and hands the finished WWW to the callback.
    /// </summary>
    public static IEnumerator ExecutePostCommand(string url, string json, Action<WWW> callback)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json";

        WWW www = new WWW(url, Encoding.UTF8.GetBytes(json), headers);
        yield return www;

        if (callback != null)
        {
            callback(www);
        }
    }
}
