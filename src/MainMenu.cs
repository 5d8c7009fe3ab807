/*
 * Runs the main menu screen. On Start it sets the game state to menu, starts the music, fills the
 * version and player-name labels, records "Home" as the navigation origin and may open the
 * first-run tutorial. Button handlers are wired half a second later. Play, Store, Friends and
 * Settings each check the tutorial state first and stop if the tutorial opens instead. Settings
 * opens an in-place group and turns off the Play, Store and Settings colliders until Done closes
 * it. Facebook login and purchase restore both turn off camera input while they wait, and their
 * callbacks turn it back on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MainMenu : AccountMigrationScreen
{

    public GameObject m_PlayButton;
    public GameObject m_StoreButton;
    public GameObject m_FriendsButton;
    public GameObject m_SettingsButton;
    public GameObject m_RestorePurchasesButton;
    public float m_fBaseWidth;
    public float m_fBaseHeight;
    public UILabel m_VersionNumber;
    public GameObject m_SettingsGroup;
    public UILabel m_PlayerName;
    public GameObject m_SoundButton;
    public GameObject m_SoundFxButton;
    public GameObject m_ResetProgress;
    public GameObject m_EmailButton;
    public GameObject m_DoneButton;
    /// <summary>
    /// Both the settings flow and the login callback set IsLoggedIn and IsEnabled on this button
    /// and write status text to it with ShowMessage.
    /// </summary>
    public FacebookLoginButton m_FacebookButton;
    public UISprite m_Loader;
    /// <summary>
    /// Its mouse, touch and multi-touch flags are switched off while a login or restore is pending,
    /// so the whole screen ignores input until the callback runs.
    /// </summary>
    public UICamera m_Camera;
    /// <summary>
    /// Only the Friends path turns this on. FacebookOnLogin checks whether it is active to tell a
    /// Friends-started login from a Settings-started one.
    /// </summary>
    public GameObject m_FacebookLoginLoader;

    void Start()
    {
        GameManager.Instance.m_GameState = GameState.Menu;
		GameManager.Instance.StartMenuMusic();
        m_VersionNumber.text = "Version " + GameManager.Instance.m_fAppVersion.ToString();
        m_PlayerName.text = PlayerProfile.PlayerName;
		
        // The popup finds its callbacks by method name, so renaming OnPopupCancel or
        // OnConfirmResetClicked stops them from being called.
        m_Popup.m_sCancelFunctionName = "OnPopupCancel";
        // Handlers are attached after a 0.5 second delay, so taps in that first half second do
        // nothing.
        Invoke("AddEventListeners", 0.5f);

        // Replaces any earlier viaScene value with "Home".
        SceneManager.SceneAttributes.Remove("viaScene");
        SceneManager.SceneAttributes.Add("viaScene", "Home");
        // The return value is ignored here; the call only opens the tutorial when needed.
        CheckIfFirstTimeRun();
    }
   

    void AddEventListeners()
    {
        CancelInvoke("AddEventListeners");
        // Handlers are added with +=, so running this method twice would make each click fire its
        // handler twice.
        UIEventListener.Get(m_PlayButton).onClick += OnPlayClick;
        UIEventListener.Get(m_StoreButton).onClick += OnStoreClicked;
        UIEventListener.Get(m_FriendsButton).onClick += OnFriendsClicked;
        UIEventListener.Get(m_SettingsButton).onClick += OnSettingsClicked;
		UIEventListener.Get(m_DoneButton).onClick += DoneClicked;
		UIEventListener.Get(m_SoundButton).onClick += SoundButtonClicked;
		UIEventListener.Get(m_SoundFxButton).onClick += SoundFXButtonClicked;
		UIEventListener.Get(m_ResetProgress).onClick += ResetClicked;
		UIEventListener.Get(m_EmailButton).onClick += EmailButtonClicked;
        UIEventListener.Get(m_FacebookButton.gameObject).onClick += FacebookButtonOnTap;
		UIEventListener.Get(m_RestorePurchasesButton).onClick += RestoreButtonOnTap;
    }

    void OnPlayClick(GameObject go)
    {
        // True means the tutorial was just opened, so navigation is skipped.
        if(CheckIfFirstTimeRun())
            return;
        
			m_SettingsGroup.SetActive(false);
			GameManager.Instance.m_GameMode = GameMode.SinglePlayer;
			GameManager.Instance.ChangeGameState(GameState.Menu);
			SceneManager.PushScene("ZoneSelectionScene", true);
			
			GameEvents.LogEvent("Home-Start");
			GAEvents.LogEvent(GAEvents.GAEventType.Navigation, "Home-Start");
			
			// Fetches the ad list only while it is empty, so once it is filled, later Play taps do
			// not fetch it again.
			if (AdHandler.listApps.Count <= 0)
			{
				AdHandler.GetAdSniffer();
			}
    }

    void OnFriendsClicked(GameObject go)
    {
        if(CheckIfFirstTimeRun())
            return;

        // A logged-in user goes straight to the leaderboard. Otherwise input is blocked and
        // m_FacebookLoginLoader is shown, and FacebookOnLogin later reads that loader to decide
        // whether to open the leaderboard.
        if (GameManager.Instance.Facebook.IsLoggedIn)
        {
            SceneManager.PushScene("Leaderboard",false);
        }
        else
        {
            m_Camera.useMouse = false;
            m_Camera.useTouch = false;
            m_Camera.allowMultiTouch = false;
            m_FacebookLoginLoader.SetActive(true);
            GameManager.Instance.Facebook.Login(FacebookOnLogin);
        }
		
		// These events are logged on both branches, whether or not a login was started.
		GameEvents.LogEvent("Home-Friends");
		GAEvents.LogEvent(GAEvents.GAEventType.Navigation, "Home-Friends");
    }
    void OnStoreClicked(GameObject go)
    {
        if(CheckIfFirstTimeRun())
            return;

        SceneManager.PushScene("StoreMyCharactersScene",false);
		
		GameEvents.LogEvent("Home-Shop");
		GAEvents.LogEvent(GAEvents.GAEventType.Navigation, "Home-Shop");
    }
    private void OnSubmit(string playerName)
    {
        PlayerProfile.PlayerName = playerName;
        PlayerProfile.Save();
    }

    void DoneClicked(GameObject go)
    {
        // Saves whatever text the name label holds when Done is pressed.
        OnSubmit(m_PlayerName.text);
        HideSettingsPopup();
    }

    /// <summary>
    /// Copies the checkbox state into the music flag.
    /// </summary>
    void OnCollectionClicked(bool isChecked)
    {
        if (isChecked)
        {
            GameManager.Instance.m_bMusicOn = true;
        }
        else
        {
            GameManager.Instance.m_bMusicOn = false;
        }
    }
    /// <summary>
    /// Copies the checkbox state into the retain-power flag.
    /// </summary>
    void OnRetainingClicked(bool isChecked)
    {
        if (isChecked)
        {
            GameManager.Instance.m_bRetainPower = true;
        }
        else
        {
            GameManager.Instance.m_bRetainPower = false;
        }
    }

    bool CheckIfFirstTimeRun()
    {
		int tutorialStatus = LocalStorage.Instance.GetInt(FirstTimeTutorialScript.CURRENT_TUTORIAL_KEY);
        // A stored status of 0, 1 or 2 opens the tutorial and returns true; -1, or anything above
        // 2 such as 3, returns false. Each call with an in-range status creates a new tutorial
        // instance.
        if (tutorialStatus > -1 && tutorialStatus <= 2)
        {
            GameObject TutorialPrefab = (GameObject)Resources.Load("Prefabs/TutorialPrefab");
            GameObject tutorial = (GameObject)Instantiate(TutorialPrefab, TutorialPrefab.transform.localPosition, Quaternion.identity);
            tutorial.transform.parent = gameObject.transform;
            tutorial.transform.localScale = new Vector3(1, 1, 1);
            // The position is set after parenting, so (0, 0, -200) is an offset from the menu
            // object, not a world position.
            tutorial.transform.localPosition = new Vector3(0, 0, -200);
            tutorial.SetActive(true);
            // The target must be set before ShowInitialTutorials runs.
            tutorial.GetComponent<FirstTimeTutorialScript>().m_Target = gameObject;
            tutorial.GetComponent<FirstTimeTutorialScript>().ShowInitialTutorials();

            return true;
        }

        return false;
    }

    void OnSettingsClicked(GameObject go)
    {
        // Only acts while the group is closed, so tapping Settings again while it is open does
        // nothing.
        if (!m_SettingsGroup.activeInHierarchy)
        {
            if(CheckIfFirstTimeRun())
                return;

            m_PlayerName.text = PlayerProfile.PlayerName;
            m_SettingsGroup.SetActive(true);

            // These buttons stop taking clicks until HideSettingsPopup turns their colliders back
            // on.
            m_PlayButton.collider.enabled = false;
            m_StoreButton.collider.enabled = false;
            m_SettingsButton.collider.enabled = false;

            // The labels are refreshed from the current flags each time the group opens.
            m_SoundButton.GetComponentInChildren<UILabel>().text = GameManager.Instance.m_bMusicOn ? "On" : "Off";
            m_SoundFxButton.GetComponentInChildren<UILabel>().text = GameManager.Instance.m_bSoundFXOn ? "On" : "Off";

            m_FacebookButton.IsLoggedIn = GameManager.Instance.Facebook.IsLoggedIn;
            m_FacebookButton.IsEnabled = true;
            m_FacebookButton.ShowMessage(string.Empty);
            m_Loader.gameObject.SetActive(false);

			GameEvents.LogEvent("Home-Settings");
			GAEvents.LogEvent(GAEvents.GAEventType.Navigation, "Home-Settings");
        }
    }

    void SoundButtonClicked(GameObject go)
    {
        // Flips the flag and starts or stops the menu music at once to match.
        GameManager.Instance.m_bMusicOn = !GameManager.Instance.m_bMusicOn;
        m_SoundButton.GetComponentInChildren<UILabel>().text = GameManager.Instance.m_bMusicOn ? "On" : "Off";

        if (GameManager.Instance.m_bMusicOn)
        {
            GameManager.Instance.StartMenuMusic();
        }
        else
        {
            GameManager.Instance.StopMenuMusic();
        }
    }

    void SoundFXButtonClicked(GameObject go)
    {
        // Only the flag and its label change here; no sound is started or stopped.
        GameManager.Instance.m_bSoundFXOn = !GameManager.Instance.m_bSoundFXOn;
        m_SoundFxButton.GetComponentInChildren<UILabel>().text = GameManager.Instance.m_bSoundFXOn ? "On" : "Off";
    }

    void EmailButtonClicked(GameObject go)
    {
        print("NOTE: Email only works on device");
        // Sends the app version, plus the Facebook user id or "NA" when not logged in.
        Etcetera.SendSupportRequest(GameManager.Instance.m_fAppVersion.ToString(),
                                    GameManager.Instance.Facebook.IsLoggedIn ? GameManager.Instance.Facebook.UserId : "NA");

		GameEvents.LogEvent("Set-EmailSupport");
		GAEvents.LogEvent(GAEvents.GAEventType.Navigation, "Set-EmailSupport");
    }

    void ResetClicked(GameObject go)
    {
        // Pressing OK in the popup calls OnConfirmResetClicked by name.
        m_Popup.m_sOkFunctionName = "OnConfirmResetClicked";
        m_Popup.Show("Are you sure you want to reset all your progress?", PopUpType.StandardPopup, null);
    }

    void OnConfirmResetClicked()
    {
        GameManager.RestoreToFactoryDefaults();
        // After the reset the name label and the Facebook button are reloaded from the restored
        // values.
        m_PlayerName.text = PlayerProfile.PlayerName;
        m_FacebookButton.IsLoggedIn = GameManager.Instance.Facebook.IsLoggedIn;
		
		GameEvents.LogEvent("Set-ResetProgress");
		GAEvents.LogEvent(GAEvents.GAEventType.Navigation, "Set-ResetProgress");
        OnPopupCancel();
    }

    void OnPopupCancel()
    {
        m_Popup.Close();
    }

    /// <summary>
    /// Reverses OnSettingsClicked by turning the colliders back on and hiding the group.
    /// </summary>
    void HideSettingsPopup()
    {
        m_PlayButton.collider.enabled = true;
        m_StoreButton.collider.enabled = true;
        m_SettingsButton.collider.enabled = true;
        m_SettingsGroup.SetActive(false);
    }

    void FacebookButtonOnTap(GameObject go)
    {
        // Logout updates the button at once; login finishes later in FacebookOnLogin.
        if (GameManager.Instance.Facebook.IsLoggedIn)
        {
            GameManager.Instance.Facebook.Logout();
            m_FacebookButton.IsLoggedIn = false;
            m_FacebookButton.IsEnabled = true;
            m_FacebookButton.ShowMessage(string.Empty);
        }
        else
        {
            // The button is disabled and input blocked so a second tap cannot start another login
            // before the callback runs.
            m_Loader.gameObject.SetActive(true);
            m_FacebookButton.IsEnabled = false;
            m_FacebookButton.ShowMessage("Connecting facebook...");
            GameManager.Instance.Facebook.Login(FacebookOnLogin);
            m_Camera.useMouse = false;
            m_Camera.useTouch = false;
            m_Camera.allowMultiTouch = false;
        }
    }

    void FacebookOnLogin(FacebookAuthStatus status, IDictionary<string, object> profile)
    {
        // Input and the loader are restored first, for every status.
        m_Loader.gameObject.SetActive(false);
        m_Camera.useMouse = true;
        m_Camera.useTouch = true;
        m_Camera.allowMultiTouch = true;

        // A status other than the three handled here only gets the input restore above.
        if (status == FacebookAuthStatus.Success)
        {
            m_FacebookButton.IsEnabled = true;
            m_FacebookButton.IsLoggedIn = true;
            m_FriendsButton.SetActive(true);
            m_FacebookButton.ShowMessage(string.Empty);

            if (m_FacebookLoginLoader.activeInHierarchy)
            {
                GameEvents.LogEvent("FBLogin-Connect", new Dictionary<string, string>() { { "VIA", "FriendsButton" } });
                GAEvents.LogEvent(GAEvents.GAEventType.Progression, "FBLogin-Connect", new Dictionary<string, string>() { { "VIA", "FriendsButton" } });
                SceneManager.PushScene("Leaderboard",false);
            }
            else
            {
                GameEvents.LogEvent("FBLogin-Connect", new Dictionary<string,string>() { {"VIA", "Settings"} });
                GAEvents.LogEvent(GAEvents.GAEventType.Progression, "FBLogin-Connect", new Dictionary<string, string>() { { "VIA", "Settings" } });
            }
        }
        else if (status == FacebookAuthStatus.AlreadyExists)
        {
            // Re-enables the button, hides the Friends loader, shows the message and closes the
            // settings group.
            m_FacebookButton.IsEnabled = true;
            m_FacebookLoginLoader.SetActive(false);
            m_FacebookButton.ShowMessage("Account already exists!");
            HideSettingsPopup();
        }
        else if (status == FacebookAuthStatus.Failed)
        {
            m_FacebookButton.IsEnabled = true;
            m_FacebookLoginLoader.SetActive(false);
            m_FacebookButton.ShowMessage("Failed to login! Try again");
            
            // This event is logged with VIA set to "Settings".
            GameEvents.LogEvent("FBLogin-Cancel", new Dictionary<string, string>() { { "VIA", "Settings" } });
            GAEvents.LogEvent(GAEvents.GAEventType.Progression, "FBLogin-Cancel", new Dictionary<string, string>() { { "VIA", "Settings" } });
        }
    }
	
	void RestoreButtonOnTap(GameObject go)
	{
        // The alert passes the name of the pressed button to RestoreOnTap.
        Etcetera.ShowAlert("Restore Purchases", "The restore purchases option only restores purchases that you have made using real money", "I Understand", "Cancel", RestoreOnTap);
	}
    
	/// <summary>
	/// Called when the alert is answered; Cancel starts nothing.
	/// </summary>
	void RestoreOnTap(string buttonName)
	{
        if (buttonName == "Cancel")
        {
            return;
        }
        // Starts the restore, then shows a progress dialog and blocks input until RestoreCallback
        // runs.
        Store.RestorePurchases(RestoreCallback);
        Etcetera.ShowProgressDialog("Restoring purchases", "Restoring purchases");
        m_Loader.gameObject.SetActive(true);
        m_Camera.useMouse = false;
		m_Camera.useTouch = false;
		m_Camera.allowMultiTouch = false;
	}
	
	void RestoreCallback(PurchaseStatus status)
	{
		// Removes the progress dialog and restores input before the result alert. Any status other
		// than RestoreSuccessful is reported as a failure.
		Etcetera.HideProgressDialog();
        m_Loader.gameObject.SetActive(false);
        m_Camera.useMouse = true;
        m_Camera.useTouch = true;
        m_Camera.allowMultiTouch = true;

		if (status == PurchaseStatus.RestoreSuccessful)
		{
			Etcetera.ShowAlert("Restore Successful", "Your purchases have been restored successfully", "Ok");	
		}
		else
		{
			Etcetera.ShowAlert("Restore Failed", "Restore purchases failed. Please try again.", "Ok");	
		}
	}
}
