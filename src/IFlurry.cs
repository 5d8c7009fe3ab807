/*
 * Analytics session control and event logging, where events can take optional string-to-string
 * parameters and a session can start with or without an API key.
 */
using System.Collections.Generic;

internal interface IFlurry
{
    void FlurryStartSession(string apiKey);
    void LogEvent(string EventName, Dictionary<string, string> parameters);
    void LogEvent(string EventName);
    void FlurryStartSession();
    void FlurryEndSession();
}
