/*
 * Keeps a queue of currency-exchange records as one JSON array in local storage. SaveEvent appends
 * a record, UnSyncedAppEvents reads the queue back as AppEvent objects, and RemoveEvents drops the
 * oldest records after an upload. Each call loads and rewrites the whole array, so nothing is
 * cached between calls.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A currency exchange (gems spent on trophies, time, zones...). Each is kept in LocalStorage
/// until SocialManager has synced it to the server, then removed.
/// </summary>
public class AppEvent
{
    /// <summary>
    /// Local storage key that holds the JSON array of pending records.
    /// </summary>
    private const string _EVENTS_KEY = "app_events";

    public string CurrencyFrom { get; set; }
    public string ValueFrom { get; set; }
    public string CurrencyTo { get; set; }
    public string ValueTo { get; set; }
    public string Timestamp { get; set; }
    public string Note { get; set; }

    /// <summary>
    /// Every value is stored as a string under a two-letter key, and a null note becomes empty;
    /// e.g. SaveEvent("gems", 50, "coins", 500, t, null) adds vf "50", vt "500" and nt "".
    /// </summary>
    public static void SaveEvent(string currencyFrom, int valueFrom, string currencyTo, int valueTo, int timestamp, string note)
    {
        List<object> events = LoadEvents();
        events.Add(new Dictionary<string, object>()
        {
            { "cf", currencyFrom },
            { "vf", valueFrom.ToString() },
            { "ct", currencyTo },
            { "vt", valueTo.ToString() },
            { "ts", timestamp.ToString() },
            { "nt", note ?? string.Empty }
        });
        LocalStorage.Instance.SetString(_EVENTS_KEY, SimpleJson.SimpleJson.SerializeObject(events));
        Util.Log("[AppEvent] Saved " + currencyFrom + " " + valueFrom + " -> " + currencyTo + " " + valueTo);
    }

    /// <summary>
    /// Every event saved and not yet removed, oldest first.
    /// </summary>
    public static IList<AppEvent> UnSyncedAppEvents
    {
        get
        {
            List<AppEvent> appEvents = new List<AppEvent>();
            foreach (object item in LoadEvents())
            {
                IDictionary<string, object> fields = item as IDictionary<string, object>;
                // Entries that are not JSON objects are skipped.
                if (fields == null)
                {
                    continue;
                }

                appEvents.Add(new AppEvent
                {
                    CurrencyFrom = GetField(fields, "cf"),
                    ValueFrom = GetField(fields, "vf"),
                    CurrencyTo = GetField(fields, "ct"),
                    ValueTo = GetField(fields, "vt"),
                    Timestamp = GetField(fields, "ts"),
                    Note = GetField(fields, "nt")
                });
            }
            return appEvents;
        }
    }

    /// <summary>
    /// Removes the oldest count events (those an upload sent), keeping any saved since.
    /// </summary>
    public static void RemoveEvents(int count)
    {
        List<object> events = LoadEvents();
        // The count is capped at the stored length; e.g. a count of 5 with 3 stored records clears
        // all 3.
        events.RemoveRange(0, Mathf.Min(count, events.Count));
        LocalStorage.Instance.SetString(_EVENTS_KEY, SimpleJson.SimpleJson.SerializeObject(events));
    }

    private static List<object> LoadEvents()
    {
        List<object> events = new List<object>();
        string stored = LocalStorage.Instance.GetStringOrDefault(_EVENTS_KEY);
        object json;
        // Missing, unparsable or non-array text gives an empty list, and the next save overwrites
        // it.
        if (!string.IsNullOrEmpty(stored) && SimpleJson.SimpleJson.TryDeserializeObject(stored, out json))
        {
            IList<object> list = json as IList<object>;
            if (list != null)
            {
                events.AddRange(list);
            }
        }
        return events;
    }

    private static string GetField(IDictionary<string, object> fields, string key)
    {
        object value;
        // A missing or null field reads as an empty string.
        return fields.TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
    }
}
