using System;
using System.Collections.Generic;

/// <summary>
/// The game's wrapper over the Facebook plug-in (FacebookCombo): session state, sign-in with the
/// online-progress check, sign-out, invite and share.
/// </summary>
public class FacebookSDK
{
    /// <summary>
    /// Sign-ins the service refused, kept across runs for the analytics parameters.
    /// </summary>
    public static int FacebookFailureCount
    {
        get
        {
            return LocalStorage.Instance.GetIntOrDefault("facebook_failure_count");
        }
        set
        {
            LocalStorage.Instance.SetInt("facebook_failure_count", value);
        }
    }

    public bool IsLoggedIn
    {
        get { return FacebookCombo.isSessionValid(); }
    }

    public string UserId
    {
        get { return FacebookCombo.getUserId(); }
    }

    public string AccessToken
    {
        get { return FacebookCombo.getAccessToken(); }
    }

    public string FirstName
    {
        get
        {
            string name = FacebookCombo.getUserName();
            // The first word of the account's full name, e.g. "Test Player" gives "Test".
            return string.IsNullOrEmpty(name) ? string.Empty : name.Split(' ')[0];
        }
    }

    /// <summary>
    /// Signs in, then asks the server whether this account already holds progress. The callback
    /// gets AlreadyExists with that online profile when it does and the local save is not this
    /// account's yet, Success otherwise, and Failed when the sign-in is refused.
    /// </summary>
    public void Login(Action<FacebookAuthStatus, IDictionary<string, object>> callback)
    {
        Util.Log("[FacebookSDK] Login");
        FacebookCombo.login((bool success) =>
        {
            if (!success || !IsLoggedIn)
            {
                FacebookFailureCount++;
                Util.Log("[FacebookSDK] Login failed");
                if (callback != null)
                {
                    callback(FacebookAuthStatus.Failed, null);
                }
                return;
            }

            Util.Log("[FacebookSDK] Logged in as " + UserId);
            SocialManager.GetProfileIfExists((IDictionary<string, object> profile) =>
            {
                // SyncProfile stores the account id once the local progress went up for it.
                bool isLinkedAccount = LocalStorage.Instance.GetStringOrDefault("facebook_user_id") == UserId;
                FacebookAuthStatus status = (profile != null && profile.Count > 0 && !isLinkedAccount) ? FacebookAuthStatus.AlreadyExists : FacebookAuthStatus.Success;
                Util.Log("[FacebookSDK] Login status - " + status);
                if (callback != null)
                {
                    callback(status, profile);
                }
            });
        });
    }

    /// <summary>
    /// Ends the session; the social caches go with the account.
    /// </summary>
    public void Logout()
    {
        Util.Log("[FacebookSDK] Logout");
        FacebookCombo.logout();
        SocialManager.Logout();
    }

    /// <summary>
    /// Opens the invite dialog; the callback gets the ids of the friends invited.
    /// </summary>
    public void ShowInviteDialog(Action<List<string>> callback)
    {
        Util.Log("[FacebookSDK] Invite dialog");
        FacebookCombo.showInviteDialog(callback);
    }

    /// <summary>
    /// Opens the share dialog with the game's post; the callers sign in first.
    /// </summary>
    public void ShowShareDialog()
    {
        Util.Log("[FacebookSDK] Share dialog");
        FacebookCombo.showShareDialog("Come and race me!");
    }
}
