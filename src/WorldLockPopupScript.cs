/*
 * Drives a popup for a locked map zone: PopulateWorldLockPopup takes a ZoneInfo and picks one of
 * three states (ready to unlock, unlocking on a timer, or short of trophies). It fills the
 * progress bar and labels, then shows either the Facebook login button or the friends in that
 * zone. ShowUnlocking starts a repeating ZoneUnlockUpdate that redraws the countdown until time
 * runs out, then closes the popup and tells m_Target to unlock. Outcomes go back to m_Target
 * through SendMessage. PopulateWorldLockPopup must run before any tap handler, since they all read
 * m_ZoneInfo.
 */
using System;
using System.Collections;

using System.Collections.Generic;
using UnityEngine;

public class WorldLockPopupScript : MonoBehaviour {
    /// <summary>
    /// Receiver of every SendMessage call here: UnlockZoneUsingGems, UnlockZone,
    /// ShowPlayerProfileOverridePopup and RefreshFacebookFriends. When it is null those calls are
    /// skipped.
    /// </summary>
    public GameObject               m_Target = null;
    public GameObject               m_Shadow;

    public UILabel                  m_DescriptionLabel;
    /// <summary>
    /// Shows either the trophy count as "current / needed" or, while unlocking, an hh:mm:ss
    /// countdown.
    /// </summary>
    public UILabel                  m_TrophiesCount = null;
    public UISlider                 m_ProgressBar = null;
    public GameObject               m_FinishButton;

	public UISprite					m_GemsIcon;
	public GameObject				m_TrophyIcon;
	
	/// <summary>
	/// Zone being shown; set by PopulateWorldLockPopup and read by every tap handler and by the
	/// timer.
	/// </summary>
	public ZoneInfo					m_ZoneInfo = null;
    public GameObject				m_ZoneGameObject = null;
    public GameObject               m_FriendsGrid = null;
    public FacebookLoginButton      m_FacebookLoginButton = null;
    /// <summary>
    /// Fixed pool of friend slots, filled in order by PopulateFriendsListForCurrentZone, which
    /// hides the unused ones.
    /// </summary>
    public List<GameObject>         m_FriendsList;
    public UILabel                  m_NoFriendsLabel = null;
    public UISprite                 m_Loader;

    // Use this for initialization
    void Start () {
        UIEventListener.Get(m_FinishButton).onClick += OnFinishNowSelect;
        UIEventListener.Get(m_FacebookLoginButton.gameObject).onClick += OnFacebookLoginTap;
        m_Loader.gameObject.SetActive(false);
        // Stretches the shadow to the screen's pixel width and height.
        m_Shadow.transform.localScale = new Vector3(Screen.width, Screen.height, 1);
	}

    public void ClosePopup() {
        // Stops the repeating countdown started by ShowUnlocking; the string must match the method
        // name exactly or the repeat keeps running.
        CancelInvoke("ZoneUnlockUpdate");
        gameObject.SetActive(false);
    }

	/// <summary>
	/// Called every 0.1 s through InvokeRepeating. It does nothing until the zone reports
	/// IsUnlocked. Once TimeRemainingToPlay reaches zero or below it hands off to UnLockZone, which
	/// cancels this repeat.
	/// </summary>
	void ZoneUnlockUpdate() {
		if(m_ZoneInfo.IsUnlocked) {
			if(m_ZoneInfo.TimeRemainingToPlay <= 0) {
                UnLockZone();
			}
		
			else {
                // Fraction of the waiting time still left, so the bar empties as time passes: 1800
                // of 3600 seconds gives 0.5. Values above 1 are clamped.
                float fillAmount = (float)m_ZoneInfo.TimeRemainingToPlay/m_ZoneInfo.SecondsToUnlock;
				
				if(fillAmount > 1f) {
					fillAmount = 1f;
				}
				
				m_ProgressBar.sliderValue = fillAmount;
				
	            TimeSpan span = TimeSpan.FromSeconds((double)m_ZoneInfo.TimeRemainingToPlay);
	            // Hours is only the hour component, so 3725 s shows 01h:02m:05s and whole days are
	            // not displayed.
	            string formattedTimeSpan = string.Format("{0:D2}h:{1:D2}m:{2:D2}s", span.Hours, span.Minutes, span.Seconds);
	            m_TrophiesCount.text = formattedTimeSpan;
                m_FinishButton.GetComponentInChildren<UILabel>().text = m_ZoneInfo.GemsRequiredToUnlock.ToString();
				
			}
		}
	}
	
	public void PopulateWorldLockPopup(ZoneInfo zoneInfo) {
        m_ZoneInfo = zoneInfo;
        m_TrophiesCount.text  = PlayerProfile.CurrentTrophies.ToString() + " / " + m_ZoneInfo.TrophiesToUnlock.ToString();
		// Float division avoids integer truncation: 12 of 20 trophies gives 0.6, and 30 of 20
		// gives 1.5, which is clamped to 1.
		float fillAmount = (float)PlayerProfile.CurrentTrophies / m_ZoneInfo.TrophiesToUnlock;

        if (fillAmount > 1f) {
			    fillAmount = 1f;
		}

        m_ProgressBar.sliderValue = fillAmount;

        // Branch order matters: a recently unlocked zone is handled before the unlocking check is
        // reached.
        if (m_ZoneInfo.IsRecentlyUnlocked) {
            m_DescriptionLabel.text = "You can unlock this world now.";
            m_GemsIcon.gameObject.active = false;
            m_FinishButton.GetComponentInChildren<UILabel>().text = "Unlock";
		}

		else if(m_ZoneInfo.IsUnlocked && !m_ZoneInfo.IsPlayable) {
            ShowUnlocking();
		}

		else {
            int trophiesRequired = m_ZoneInfo.TrophiesToUnlock - PlayerProfile.CurrentTrophies;
            // Counts of 1 or less use the singular: 3 gives "3 more trophies", 1 gives "1 more
            // trophy".
            m_DescriptionLabel.text = trophiesRequired.ToString() + (trophiesRequired > 1 ? " more trophies" : " more trophy")  + " required\nto unlock.";
            m_FinishButton.GetComponentInChildren<UILabel>().text = m_ZoneInfo.GemsRequiredToUnlock.ToString();
            m_GemsIcon.gameObject.active = true;
		}

		if(GameManager.Instance.Facebook.IsLoggedIn)
		{
            PopulateFriendsListForCurrentZone();
		}
		else 
		{
			m_NoFriendsLabel.gameObject.SetActive(false);
            m_FacebookLoginButton.gameObject.SetActive(true);
            m_FacebookLoginButton.IsEnabled = true;
            m_FacebookLoginButton.ShowMessage("See your friends in this world");
		}
    }

    public void ShowUnlocking()
    {
        m_FinishButton.GetComponentInChildren<UILabel>().text = m_ZoneInfo.GemsRequiredToUnlock.ToString();
        m_GemsIcon.gameObject.active = true;
        m_DescriptionLabel.text = "This world is currently being prepared.";
        // Swaps the trophy icon for a timer sprite and resizes it to the sprite's native size.
        m_TrophyIcon.GetComponent<UISprite>().spriteName = "popup_timer";
        m_TrophyIcon.GetComponent<UISprite>().MakePixelPerfect();

        // Shows the full unlock duration at once; the first repeat 0.1 s later replaces it with
        // the time remaining.
        TimeSpan span = TimeSpan.FromSeconds((double)m_ZoneInfo.SecondsToUnlock);
        string formattedTimeSpan = string.Format("{0:D2}h:{1:D2}m:{2:D2}s", span.Hours, span.Minutes, span.Seconds);
        m_TrophiesCount.text = formattedTimeSpan;

        InvokeRepeating("ZoneUnlockUpdate", 0.1f, 0.1f);
    }

    void OnFinishNowSelect(GameObject go) {
        // A recently unlocked zone starts its wait now, and the popup switches to the countdown.
        // Otherwise the tap is a gem purchase, which m_Target handles.
        if (m_ZoneInfo.IsRecentlyUnlocked) {
            m_ZoneInfo.StartUnlocking(DateTime.Now);

            // Cancelling before scheduling leaves a single pending unlock notification, timed to
            // fire when TimeRemainingToPlay runs out.
            LocalNotificationManager.CancelNotification("Unlock Zone", LocalNotificationManager.NotificationType.UnlockNotification);
            string msg = string.Format("Yay! Zone {0} has been unlocked and is now ready! Check it out!", m_ZoneInfo.Number);
            LocalNotificationManager.ScheduleNotification(msg, DateTime.Now.AddSeconds(m_ZoneInfo.TimeRemainingToPlay), LocalNotificationManager.NotificationType.UnlockNotification);

            ShowUnlocking();
            GameEvents.LogEvent("Map-Z{0}-AutoUnlock", m_ZoneInfo.Number.ToString(), new Dictionary<string, string>());
            GAEvents.LogEvent (GAEvents.GAEventType.Design, "Map-Z{0}-AutoUnlock", m_ZoneInfo.Number.ToString(), new Dictionary<string, string>());
        }
        else {
			if(m_Target != null) {
				m_Target.SendMessage("UnlockZoneUsingGems", gameObject, SendMessageOptions.DontRequireReceiver);
			}

            GameEvents.LogEvent("Map-Z{0}-FinishNow-Tap", m_ZoneInfo.Number.ToString(), new Dictionary<string, string> {
                { "ET", "Gems" },
                { "EN", m_ZoneInfo.GemsRequiredToUnlock.ToString() }
            });

            GAEvents.LogEvent (GAEvents.GAEventType.Design, "Map-Z{0}-FinishNow-Tap", m_ZoneInfo.Number.ToString(), new Dictionary<string, string> {
                { "ET", "Gems" },
                { "EN", m_ZoneInfo.GemsRequiredToUnlock.ToString() }
            });
        }
    }

    void UnLockZone() {
        // Closing first cancels the repeating update, so it cannot call this again before m_Target
        // responds.
        ClosePopup();

        if(m_Target != null) {
            m_Target.SendMessage("UnlockZone", gameObject, SendMessageOptions.DontRequireReceiver);
		}
    }

    void OnDisable() {
        StopAllCoroutines();
    }

    void OnFacebookLoginTap(GameObject go) {
        // The loader stays visible and the button hidden until FacebookOnLogin runs.
        m_Loader.gameObject.SetActive(true);
        m_FacebookLoginButton.gameObject.SetActive(false);

        GameManager.Instance.Facebook.Login(FacebookOnLogin);
        GameEvents.LogEvent("Map-Z{0}-FBLogin-Tap", m_ZoneInfo.Number.ToString(), new Dictionary<string, string>());
        GAEvents.LogEvent (GAEvents.GAEventType.Social, "Map-Z{0}-FBLogin-Tap", m_ZoneInfo.Number.ToString(), new Dictionary<string, string>());
    }

    public void PopulateFriendsListForCurrentZone()
    {
        m_FacebookLoginButton.gameObject.SetActive(false);
        // With no friend data yet the loader stays visible and nothing else is shown; the list is
        // filled later when m_Target reacts to RefreshFacebookFriends. An empty list shows the
        // no-friends label.
        if (m_ZoneInfo.Friends == null)
        {
            m_NoFriendsLabel.gameObject.SetActive(false);
            m_Loader.gameObject.SetActive(true);
            return;
        }

        m_Loader.gameObject.SetActive(false);
        m_NoFriendsLabel.gameObject.SetActive(m_ZoneInfo.Friends.Count < 1);
        m_FriendsGrid.SetActive(true);
        // Populate Scrollview here...
        List<FacebookFriend> friends = m_ZoneInfo.Friends;
        int index = 0;
        // Slots are filled in order: with 5 slots and 3 friends, slots 0 to 2 show pictures and
        // slots 3 to 4 are hidden. Friends beyond the slot count are not shown.
        foreach (GameObject go in m_FriendsList)
        {
            if (index < friends.Count)
            {
                FacebookFriend friend = friends[index];
                go.SetActive(true);
                go.GetComponent<ImageDownloader>().ShowImageFromURL(friend.ImageURL);
                index++;
            }
            else
            {
                go.SetActive(false);
            }
        }
    }

    void FacebookOnLogin(FacebookAuthStatus status, IDictionary<string, object> profile)
    {
        // The loader is hidden for every outcome, then shown again on success while friends are
        // fetched.
        m_Loader.gameObject.SetActive(false);
        if (status == FacebookAuthStatus.Success)
        {
            m_Loader.gameObject.SetActive(true);
            SocialManager.GetFriendsInZones(OnFacebookFriendFetched);
            GameEvents.LogEvent("FBLogin-Connect", new Dictionary<string, string>{
                {"VIA", string.Format("Map-Z{0}-FBLogin",m_ZoneInfo.Number)}
            });

            GAEvents.LogEvent (GAEvents.GAEventType.Social, "FBLogin-Connect", new Dictionary<string, string>{
                {"VIA", string.Format("Map-Z{0}-FBLogin",m_ZoneInfo.Number)}
            });
        }
        else if (status == FacebookAuthStatus.AlreadyExists)
        {
            // The button is re-enabled and shown again so the player can retry.
            m_FacebookLoginButton.gameObject.SetActive(true);
            m_FacebookLoginButton.IsEnabled = true;
            m_FacebookLoginButton.ShowMessage("Account already exists!");

            if (m_Target != null)
            {
                m_Target.SendMessage("ShowPlayerProfileOverridePopup", profile, SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (status == FacebookAuthStatus.Failed)
        {
            m_FacebookLoginButton.gameObject.SetActive(true);
            m_FacebookLoginButton.IsEnabled = true;
            m_FacebookLoginButton.ShowMessage("Failed to login! Try again");

            GameEvents.LogEvent("FBLogin-Cancel", new Dictionary<string, string>{
                {"VIA", string.Format("Map-Z{0}-FBLogin",m_ZoneInfo.Number)}
            });

            GAEvents.LogEvent (GAEvents.GAEventType.Social, "FBLogin-Cancel", new Dictionary<string, string>{
                {"VIA", string.Format("Map-Z{0}-FBLogin",m_ZoneInfo.Number)}
            });
        }
    }

    void OnFacebookFriendFetched(List<FacebookFriend> facebookFriends)
    {
        // The fetched list is not read here; only m_Target is notified.
        if (m_Target != null)
        {
            m_Target.SendMessage("RefreshFacebookFriends", gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
