// Stand-in for the Prime31 Facebook plug-in (FacebookCombo): the sign-in service, one local test account whose id and
// name come from the environment (GAME_FB_USER, GAME_FB_NAME); login opens a session, logout ends it. Its friends are
// the comma-separated ids in GAME_FB_FRIENDS (none when unset): the invite dialog prints the friends it offers and
// returns their ids as invited; the share dialog prints what is posted and by whom.
using System;
using System.Collections.Generic;

public static class FacebookCombo
{
    private static string s_AccessToken;

    public static bool isSessionValid()
    {
        return s_AccessToken != null;
    }

    /// <summary>
    /// Signs the local account in and calls back with true (a session is open afterwards).
    /// </summary>
    public static void login(Action<bool> completion)
    {
        if (s_AccessToken == null)
        {
            s_AccessToken = "local-" + Guid.NewGuid().ToString("N");
        }
        Console.WriteLine("[FacebookCombo] Signed in as " + getUserName() + " (" + getUserId() + ")");
        if (completion != null)
        {
            completion(true);
        }
    }

    public static void logout()
    {
        if (s_AccessToken != null)
        {
            Console.WriteLine("[FacebookCombo] Signed out " + getUserId());
        }
        s_AccessToken = null;
    }

    /// <summary>
    /// The session's token, or null when signed out.
    /// </summary>
    public static string getAccessToken()
    {
        return s_AccessToken;
    }

    /// <summary>
    /// The account's id (env GAME_FB_USER, default "100001"), or null when signed out.
    /// </summary>
    public static string getUserId()
    {
        return s_AccessToken == null ? null : FromEnvironment("GAME_FB_USER", "100001");
    }

    /// <summary>
    /// The account's full name (env GAME_FB_NAME, default "Test Player"), or null when signed out.
    /// </summary>
    public static string getUserName()
    {
        return s_AccessToken == null ? null : FromEnvironment("GAME_FB_NAME", "Test Player");
    }

    /// <summary>
    /// Offers every friend and calls back with all their ids as invited.
    /// </summary>
    public static void showInviteDialog(Action<List<string>> completion)
    {
        List<string> friends = new List<string>(FromEnvironment("GAME_FB_FRIENDS", string.Empty)
            .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
        Console.WriteLine("[FacebookCombo] Invite dialog offers " + (friends.Count > 0 ? string.Join(", ", friends) : "no friends"));
        if (completion != null)
        {
            completion(friends);
        }
    }

    public static void showShareDialog(string message)
    {
        Console.WriteLine("[FacebookCombo] " + getUserName() + " (" + getUserId() + ") posted: " + message);
    }

    private static string FromEnvironment(string name, string fallback)
    {
        string value = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrEmpty(value) ? fallback : value;
    }
}
