/*
 * Builds and drives a paged map of zones, each holding level checkpoints, where the player swipes
 * or taps arrows between zones and picks a level to start. Start binds each zone page to its zone
 * data and each checkpoint to its level, dims locked zones and routes their taps to an unlock
 * popup. It then calls PopulateScreen and schedules the button listeners and the first scroll with
 * Invoke. The current zone index is shared by the arrows, drag handling and page dots, and it is
 * saved in local storage so the map reopens on the same zone. Popups for energy, gifts, offers and
 * unlocking are raised from here and report back through the methods named as their callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZoneSelectionScene : AccountMigrationScreen
{
    /// <summary>
    /// Storage key for the zone index the map scrolls to when the scene opens. Drags, arrow taps, a
    /// newly unlocked zone and the back button all write to it.
    /// </summary>
    private const string CURRENT_ZONE_KEY = "current_zone_index";

    public HudBarScript m_hud;
    public GameObject m_MainGrid;
    public GameObject m_BackButton;
    public GameObject m_NextButton;
    public GameObject m_PrevButton;
    public GameObject m_EnergyButton;
    public GameObject m_NinJumpAdButton;
    public EnergyPopupScript m_LowEnergyPopup;
    public GameObject m_FriendsGiftPopup;
    public UIScrollView m_DragablePanel;
    private GameObject m_CenteredObject;
    public GameObject m_ZonePanel;
    public GameObject m_DotGrid;
    public List<GameObject> m_ZonesList;
    public List<UISprite> m_RadioButtons;
    public GameObject m_BackgroundTexture;

    private bool m_bTriggerHueChange;
    private float m_fHueValue;
    private float m_fCurrentHueValue;
    private bool m_DonePopulating;
    private int m_iCurrentZoneIndex;
    private Vector3 m_ScreenSize;
    /// <summary>
    /// Z position of the most recently spawned gift popup. It starts at -50 in Start and drops by 5
    /// for each popup, so the first is placed at -55, the next at -60, and so on.
    /// </summary>
    private int m_GiftPopupZIndex;
    public GameObject m_GetForFreeButton;
    public GameObject m_ChangeCharacterMessage;
    public GameObject m_OfferButton;
    public GameObject m_RaceLockedPopup;
    public GameObject m_RaceLockButton;
    public WorldLockPopupScript m_WorldLockPopup;
    private LevelCheckPoint m_SelectedLevel;

    /// <summary>
    /// Set once a level has been chosen so the arrows, the back button and further level taps do
    /// nothing while the scene change is pending. Only Start clears it.
    /// </summary>
    private bool isTouchDisabled;

    /// <summary>
    /// Always returns false, so every check of it turns the ad button off.
    /// </summary>
    private bool shouldShowNinjumpAdCharacter
    {
        get
        {
            return false;
        }
    }

    private void Start()
    {
        isTouchDisabled = false;

        // Reset on every Start so gift popup depths count down from the same point each time the
        // scene loads.
        m_GiftPopupZIndex = -50;
        m_Popup.m_ListenerObject = gameObject;
        m_Popup.m_sCancelFunctionName = "OnPopupCancel";

        List<ZoneInfo> zones = ZoneManager.AllZones;

        if (shouldShowNinjumpAdCharacter)
        {
            m_NinJumpAdButton.SetActive(true);
        }
        else
        {
            m_NinJumpAdButton.SetActive(false);
        }

        // Zones are matched to page objects by position. Zones past the end of m_ZonesList get no
        // page, and levels past a page's checkpoint count get no checkpoint.
        for (int idx = 0; idx < zones.Count; ++idx)
        {
            if (idx < m_ZonesList.Count)
            {
                GameObject zoneobj = m_ZonesList[idx];
                ZoneInfo zoneInfo = zones[idx];
                BoxCollider collider = zoneobj.GetComponent<BoxCollider>();
                // Sizes the page collider to the screen in pixels so a tap anywhere on a locked
                // zone's page reaches OnLockedZoneTap.
                collider.size = new Vector3(Screen.width, Screen.height, collider.size.z);
                // Each page takes its zone's name, and GetZoneIndexForZone and OnLockedZoneTap
                // later use that name to find the zone again.
                zoneobj.name = zoneInfo.Name;
                LevelCheckPoint[] levelcheckpoints = zoneobj
                    .GetComponentsInChildren<LevelCheckPoint>();
                for (int pointidx = 0; pointidx < zoneInfo.Levels.Count; ++pointidx)
                {
                    if (pointidx < levelcheckpoints.Length)
                    {
                        LevelInfo levelinfo = zoneInfo.Levels[pointidx];
                        LevelCheckPoint point = levelcheckpoints[pointidx];
                        levelinfo.CheckpointGameObject = point.gameObject;
                        point.m_LevelInfo = levelinfo;
                        point.m_Target = gameObject;

                        // An initially unlocked level starts at progress 0. If it is also
                        // unlocked, the next block overwrites that with its real progress.
                        if (levelinfo.IsInitiallyUnlocked)
                        {
                            point.IsUnLocked = true;
                            point.SetProgress(0);
                        }

                        if (levelinfo.IsUnlocked)
                        {
                            point.IsUnLocked = true;
                            // A level with no challenges is shown complete at 1, while levels with
                            // challenges get a fraction in 0..1, e.g. 3 of 4 completed gives 0.75.
                            if (levelinfo.ChallengesCount > 0)
                            {
                                float progress = (float)levelinfo.ChallengesCompleted / (float)levelinfo.ChallengesCount;
                                point.SetProgress(progress);
                            }
                            else
                            {
                                point.SetProgress(1f);
                            }
                        }

                        point.PopulateCheckPoint();
                    }
                }

                // Every checkpoint is hidden first, including any with no matching level. The else
                // branch below shows them again only for zones that are unlocked and playable.
                for (int pointidx = 0; pointidx < levelcheckpoints.Length; ++pointidx)
                {
                    LevelCheckPoint point = levelcheckpoints[pointidx];
                    point.gameObject.active = false;
                }

                // if zone is locked then reduce alpha of all the islands in the zone
                if (!zoneInfo.IsUnlocked || !zoneInfo.IsPlayable)
                {
                    // A zone that is still locked but was just unlocked becomes the stored zone,
                    // so PopulateScreen scrolls the map to it.
                    if (zoneInfo.IsRecentlyUnlocked)
                    {
                        //Set Current Zone To Just Opened Zone
                        LocalStorage.Instance.SetInt(CURRENT_ZONE_KEY, idx);
                    }
                    SetAlphaOfIsLandsinZone(zoneobj, 0.5f);
                    UIEventListener.Get(zoneobj).onClick += OnLockedZoneTap;
                }
                else
                {
                    for (int pointidx = 0; pointidx < levelcheckpoints.Length; ++pointidx)
                    {
                        LevelCheckPoint point = levelcheckpoints[pointidx];
                        point.gameObject.active = true;
                    }
                }

            }
        }

        // The grid stays inactive until PopulateScreen has set its cell size, and PopulateScreen
        // turns it back on.
        m_MainGrid.gameObject.SetActive(false);

        PopulateScreen();
        // Listeners are added half a second after Start, so taps during the opening scroll and
        // layout are not handled.
        Invoke("AddEventListeners", .5f);

        // Only logs the ad provider and clears the show-ad flag, so the flag is consumed once per
        // request.
        if (Settings.IsAdEnabled && Settings.IsShowAd && Application.internetReachability != NetworkReachability.NotReachable)
        {
            Util.Log("***** Show Ad - " + Settings.AdProvider);
            Settings.IsShowAd = false;
        }

        // The rate popup appears when the race count is a multiple of the frequency. With a
        // frequency of 3 it shows after races 3, 6, 9 and so on. The frequency > 0 test also keeps
        // the modulo from dividing by zero.
        if (!Settings.IsRated && Settings.RateUsFrequency > 0 && Settings.RaceCount > 0 && Settings.RaceCount % Settings.RateUsFrequency == 0)
        {
            Util.Log("Show RateUs popup");
            var prefab = (GameObject)Resources.Load("Prefabs/RateUsPrefab");
            var go = (GameObject)Instantiate(prefab, prefab.transform.localPosition, Quaternion.identity);
            go.transform.parent = gameObject.transform;
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = new Vector3(0.0f, 0.0f, -250.0f);
        }

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            SocialManager.SyncAll(status => { });
        }

        // Removing the key first means Add never meets an existing "viaScene" entry.
        SceneManager.SceneAttributes.Remove("viaScene");
        SceneManager.SceneAttributes.Add("viaScene", "Map");
        m_hud.Refresh();

        CheckAndShowChangeCharacterMessage();
    }

    /// <summary>
    /// Waits, then asks whether to watch a video. Only a "Yes" answer starts DisplayAdColony after
    /// a further 0.7 seconds.
    /// </summary>
    private IEnumerator CallShowAdPopUp(float delay)
    {
        yield return new WaitForSeconds(delay);
        Etcetera.ShowAlert(string.Empty, "Watch a video to earn 100 Coins.", "Yes", "No", delegate (string buttonName) {
            if (buttonName == "Yes")
            {
                StartCoroutine(DisplayAdColony(0.7f));
            }
        });
    }

    private IEnumerator DisplayAdColony(float delay)
    {
        print("DisplayAdColony 11 ");
        yield return new WaitForSeconds(delay);
        print("DisplayAdColony 22 ");
        // The callback shows a reward message only on success. No coins are added in this method.
        JuneAdColony.getInstance().PlayV4VCAd(false, false, isSuccess =>
        {
            if (isSuccess)
            {
                Util.Log(" is Success ");
                Etcetera.ShowAlert(string.Empty, "Thanks for watching the sponsored video. You earned 100 Coins.", "OK");
            }
            else
            {
                Util.Log(" is Failed ");
            }
        });
    }

	/// <summary>
	/// Runs two independent install timers. Each counts down by frame time and drops straight to
	/// zero once its app is detected as installed. When its tap flag is set and its timer has
	/// reached zero, it logs an event if the app is installed and then clears the flag, so each tap
	/// is checked only once.
	/// </summary>
	void Update ()
    {
        if (Settings.fTappedOnInstallButtonTimer > 0f)
        {
            if (GameManager.Instance.IsSpellFallInstalled)
            {
                Settings.fTappedOnInstallButtonTimer = 0f;
            }
            else
            {
                Settings.fTappedOnInstallButtonTimer -= Time.deltaTime;
            }
            Util.Log("[*** NINJUMP CLASSIC ***] Settings.fTappedOnInstallButtonTimer : " + Settings.fTappedOnInstallButtonTimer);
        }

        if (Settings.IsTappedOnInstallButtonOfNinjump && Settings.fTappedOnInstallButtonTimer <= 0f )
        {
            Util.Log("[*** NINJUMP CLASSIC ***] IsTappedOnInstallButtonOfNinjump : TRUE ");
            if (GameManager.Instance.IsSpellFallInstalled) {
                Util.Log("[*** NINJUMP CLASSIC ***] IsSpellFallInstalled : TRUE ");
                GameEvents.LogEvent("SFInteractiveAd_SpellFallInstalled");
            }
            Settings.IsTappedOnInstallButtonOfNinjump = false;
        }


        if (Settings.fTappedOnInstallButtonTimerOfNJDash > 0f)
        {
            if (GameManager.Instance.IsNinJumpDashInstalled)
            {
                Settings.fTappedOnInstallButtonTimerOfNJDash = 0f;
            }
            else
            {
                Settings.fTappedOnInstallButtonTimerOfNJDash -= Time.deltaTime;
            }
            Util.Log("[*** NJDash ***] Settings.fTappedOnInstallButtonTimerOfNJDash : " + Settings.fTappedOnInstallButtonTimerOfNJDash);
        }

        if (Settings.IsTappedOnInstallButtonOfNJDash && Settings.fTappedOnInstallButtonTimerOfNJDash <= 0f)
        {
            Util.Log("[*** NJDash ***] IsTappedOnInstallButtonOfNJDash : TRUE ");
            if (GameManager.Instance.IsNinJumpDashInstalled)
            {
                Util.Log("[*** NJDash ***] IsNinJumpDashInstalled : TRUE ");
                GameEvents.LogEvent("NJDashInstalled");
            }
            Settings.IsTappedOnInstallButtonOfNJDash = false;
        }

        // Reapplied every frame, so whatever the arrow handlers set on the ad button is overridden
        // on the next frame.
        if (shouldShowNinjumpAdCharacter)
        {
            m_NinJumpAdButton.SetActive(true);
        }
        else
        {
            m_NinJumpAdButton.SetActive(false);
        }
    }

    private void OnNinjumpAdClick(GameObject go)
    {
        GameManager.Instance.didStartAdAfterRace = false;
        SceneManager.PushScene("GameScreen", true);
    }

    /// <summary>
    /// Clears any pending delayed call of itself so the listeners are added only once. The offer
    /// button is shown and wired only if an offer exists at this moment.
    /// </summary>
    private void AddEventListeners()
    {
        CancelInvoke("AddEventListeners");
        //Add Listners
        UIEventListener.Get(m_BackButton).onClick += OnBackButtonClicked;
        UIEventListener.Get(m_NextButton).onClick += NextOnTap;
        UIEventListener.Get(m_PrevButton).onClick += PrevOnTap;
        UIEventListener.Get(m_RaceLockButton).onClick += CloseRaceLockPopup;
        UIEventListener.Get(m_EnergyButton).onClick += EnergyBarOnTap;
        UIEventListener.Get(m_GetForFreeButton).onClick += GetTinyRunForFreeOnTap;
        UIEventListener.Get(m_NinJumpAdButton).onClick += this.OnNinjumpAdClick;
        if (OfferManager.IsOfferPresent)
        {
            m_OfferButton.SetActive(true);
            UIEventListener.Get(m_OfferButton).onClick += ShowOfferPopup;
        }
    }

    private void PopulateScreen()
    {
        // One zone page is one background width, so the grid cell size taken from the background
        // scale makes the centring step move by exactly one zone.
        m_ScreenSize = new Vector3(m_BackgroundTexture.transform.localScale.x,
                                          m_BackgroundTexture.transform.localScale.y,
                                          1f);

        m_MainGrid.gameObject.SetActive(true);

        m_DragablePanel.onDragFinished += DragFinished;
        m_fHueValue = 0.5f;
        m_fCurrentHueValue = 0.5f;

#region Set Camera and Background
        UIGrid maingrirdscript = m_MainGrid.GetComponent<UIGrid>();
        maingrirdscript.cellWidth = m_ScreenSize.x;
        maingrirdscript.cellHeight = m_ScreenSize.y;
        maingrirdscript.repositionNow = true;
#endregion

        
        // The map is scrolled after a 0.1 second delay so the grid reposition requested above has
        // time to apply.
        m_iCurrentZoneIndex = LocalStorage.Instance.GetInt(CURRENT_ZONE_KEY);
        Invoke("ScrollMapToCurrentIndex", .1f);

        // When the scene opens because energy ran out, the energy popup takes priority and the
        // gift check is skipped. The "lowEnergy" flag is removed so it fires once.
        if (SceneManager.SceneAttributes.ContainsKey("lowEnergy"))
        {
            SceneManager.SceneAttributes.Remove("lowEnergy");
            SceneManager.SceneAttributes.Remove("viaEnergy");
            SceneManager.SceneAttributes.Add("viaEnergy", "GameReplay");
            m_LowEnergyPopup.Refresh();
            m_LowEnergyPopup.gameObject.SetActive(true);
        }
        else if (GameManager.Instance.Facebook.IsLoggedIn)
        {
            SocialManager.GetGiftsToShow(GiftsAvailabelForPlayer);
        }
    }

    private void OnEnable()
    {
        m_BackButton.SetActive(true);
    }

    private void OnDisable()
    {
        m_BackButton.SetActive(false);
        m_DonePopulating = false;
    }

    /// <summary>
    /// Runs as a coroutine. The energy check comes before the lock check, so with zero energy even
    /// a locked level opens the energy popup. Touch is disabled before the 0.3 second wait so the
    /// energy drop animation can play without another tap getting through.
    /// </summary>
    IEnumerator OnLevelSelect(LevelCheckPoint levelCheckPoint)
    {
        if (isTouchDisabled)
        {
            yield break;
        }

        this.m_SelectedLevel = levelCheckPoint;
        //Check for energy
        if (PlayerProfile.CurrentEnergyPoints <= 0)
        {
            SceneManager.SceneAttributes.Remove("viaEnergy");
            SceneManager.SceneAttributes.Add("viaEnergy", "Tap a Level");
            m_LowEnergyPopup.Refresh();
            m_LowEnergyPopup.gameObject.SetActive(true);
            yield break;
        }

        if (levelCheckPoint.m_LevelInfo.IsUnlocked)
        {
            isTouchDisabled = true;
            GameManager.Instance.m_CurrentGamePlayLevelNumber = levelCheckPoint.m_LevelInfo.LevelNumber;
            GameManager.Instance.m_CurrentLevel = levelCheckPoint.m_LevelInfo;
            m_hud.m_energyBar.ShowEnergyDropAnimation();
            yield return new WaitForSeconds(.3f);
            SceneManager.PushScene("ChallengeScene", false);
        }
        else
        {
            m_RaceLockedPopup.SetActive(true);
        }
    }
    
    /// <summary>
    /// Passes this object and the tapped page to the lock popup, then fills the popup from the zone
    /// found by the page name that Start set.
    /// </summary>
    void OnLockedZoneTap(GameObject zoneObject)
    {
        m_WorldLockPopup.m_Target = gameObject;
        m_WorldLockPopup.m_ZoneGameObject = zoneObject;
        m_WorldLockPopup.gameObject.SetActive(true);
        m_WorldLockPopup.PopulateWorldLockPopup(ZoneManager.GetZoneByName(zoneObject.name));
        // Assigning the handler, rather than adding one, replaces any handler from an earlier tap,
        // so repeated taps do not stack close handlers.
        UIEventListener.Get(m_WorldLockPopup.m_Shadow).onClick = go => m_WorldLockPopup.ClosePopup();
    }

    /// <summary>
    /// Marks the popup's zone playable and reloads this scene, so Start rebuilds every page with
    /// the new state.
    /// </summary>
    void UnlockZone(GameObject popup)
    {
        ZoneManager.SetZoneIsPlayable(popup.GetComponent<WorldLockPopupScript>().m_ZoneInfo.Name, true);
        SceneManager.ChangeScene("ZoneSelectionScene");
    }

    void UnlockZoneUsingGems(GameObject popup)
    {
        ZoneInfo zone = popup.GetComponent<WorldLockPopupScript>().m_ZoneInfo;
        // Too few gems passes an empty message, which ShowPopupWithMessage turns into the
        // ask-to-buy-gems text, and the zone stays locked.
        if (PlayerProfile.CurrentGems < zone.GemsRequiredToUnlock)
        {
            ShowPopupWithMessage(string.Empty);
            return;
        }
        zone.UnlockImmediately();
        SceneManager.ChangeScene("ZoneSelectionScene");
    }

    void RefreshFacebookFriends(GameObject popup)
    {
        popup.GetComponent<WorldLockPopupScript>().PopulateFriendsListForCurrentZone();
    }

    void CloseRaceLockPopup(GameObject go)
    {
        m_RaceLockedPopup.SetActive(false);
    }
    
    void OnBackButtonClicked(GameObject go)
    {
        if (isTouchDisabled)
        {
            return;
        }

        // Only acts while the zone panel is visible. The stored zone is reset to 0 so the map next
        // opens on the first zone.
        if (m_ZonePanel.activeInHierarchy)
        {
            LocalStorage.Instance.SetInt(CURRENT_ZONE_KEY, 0);
            GameManager.Instance.ChangeGameState(GameState.Menu);
            SceneManager.PopScene(false);
        }
    }

    void DeactivateWorld(string worldName)
    {
        foreach (GameObject world in m_ZonesList)
        {
            // Compares the page name without its first character to the world name. The loop stops
            // at the first match and then resizes the sprite to the new atlas sprite's pixel size.
            if (world.name.Substring(1) == worldName)
            {
                UISprite bgSprite = world.GetComponentInChildren<UISprite>();
                bgSprite.spriteName = worldName + "IslandLocked";
                UISpriteData data = bgSprite.GetAtlasSprite();
                bgSprite.transform.localScale = new Vector3(data.width, data.height, 0f);
                break;
            }
        }

        
    }

    void EnergyBarOnTap(GameObject go)
    {
        SceneManager.SceneAttributes.Remove("viaEnergy");
        SceneManager.SceneAttributes.Add("viaEnergy", "Tap HUD");
        m_LowEnergyPopup.Refresh();
        m_LowEnergyPopup.gameObject.SetActive(true);
    }

    #region Private methods
    void SetAlphaOfIsLandsinZone(GameObject zoneObj,float alpha)
    {
        UITexture[] _textures = zoneObj.GetComponentsInChildren<UITexture>();
        foreach(UITexture _texture in _textures)
        {
            _texture.alpha = alpha;
        }
    }

    /// <summary>
    /// Recentres on the nearest page after a swipe. That page's name is converted back into a zone
    /// index, which is saved and used to update the dots and arrows.
    /// </summary>
    void DragFinished()
    {
        m_MainGrid.GetComponent<UICenterOnChild>().Recenter();
        m_CenteredObject = m_MainGrid.GetComponent<UICenterOnChild>().centeredObject;
        string zoneName = m_CenteredObject.name;
        m_iCurrentZoneIndex = GetZoneIndexForZone(zoneName);
        LocalStorage.Instance.SetInt(CURRENT_ZONE_KEY, m_iCurrentZoneIndex);
        m_bTriggerHueChange = true;
        UpdateGridPageControl();
    }
    
    void NextOnTap(GameObject go)
    {
        if (isTouchDisabled)
        {
            return;
        }
        // Stops at the last page. Because Update reapplies the ad button state every frame, hiding
        // it here lasts only until the next frame.
        if (m_iCurrentZoneIndex >= (m_ZonesList.Count - 1))
        {
            return;
        }
        m_NinJumpAdButton.SetActive(false);
        m_iCurrentZoneIndex++;
        LocalStorage.Instance.SetInt(CURRENT_ZONE_KEY, m_iCurrentZoneIndex);
        // Called directly, this also cancels any pending delayed scroll from PopulateScreen so it
        // cannot pull the map back to the old zone.
        ScrollMapToCurrentIndex();
    }

    void PrevOnTap(GameObject go)
    {
        if (isTouchDisabled)
        {
            return;
        }
        if (m_iCurrentZoneIndex <= 0)
        {
            return;
        }
        if (shouldShowNinjumpAdCharacter)
        {
            m_NinJumpAdButton.SetActive(true);
        }
        m_iCurrentZoneIndex--;
        LocalStorage.Instance.SetInt(CURRENT_ZONE_KEY, m_iCurrentZoneIndex);
        ScrollMapToCurrentIndex();
    }

    void ScrollMapToCurrentIndex()
    {
        // Indexes m_ZonesList with the stored value as it is, so the stored index has to be within
        // the list.
        CancelInvoke("ScrollMapToCurrentIndex");
        GameObject currentMapToDisplay = m_ZonesList[m_iCurrentZoneIndex];
        UICenterOnChild _GridControl = m_MainGrid.GetComponent<UICenterOnChild>();
        _GridControl.CenterOn(currentMapToDisplay.transform);
        UpdateGridPageControl();
    }

    /// <summary>
    /// Highlights the dot at the current index and hides an arrow at each end. With four zones,
    /// index 3 hides Next and index 0 hides Prev.
    /// </summary>
    void UpdateGridPageControl()
    {
        for(int i=0;i < m_RadioButtons.Count;i++)
        {
            if(i == m_iCurrentZoneIndex)
            {
                m_RadioButtons[i].spriteName = "RadioSelect";
            }
            else
            {
                m_RadioButtons[i].spriteName = "Radio";
            }
        }
        if (m_iCurrentZoneIndex >= (m_ZonesList.Count -1))
        {
            m_NextButton.active = false;
        }
        else
        {
            m_NextButton.active = true;
        }
        if(m_iCurrentZoneIndex <= 0)
        {
            m_PrevButton.active = false;
        }
        else
        {
            m_PrevButton.active = true;
        }
    }

    /// <summary>
    /// Returns the position of the first zone with that name in the manager's list. With no match
    /// it returns the list count, one past the last valid index.
    /// </summary>
    int GetZoneIndexForZone(string zoneName)
    {
        var allZones = ZoneManager.AllZones;
        int index = 0;
        foreach (var item in allZones)
        {
            if (item.Name == zoneName)
            {
                return index;
            }
            ++index;
        }
        return index;
    }

    private void ShowPowerIntro()
    {
        // The intro popup is parented to this object's parent rather than to this object, and is
        // placed at z -154.
        GameObject popUpObject = (GameObject)Resources.Load("Prefabs/PowerIntroPopup");
        GameObject popUpInstance = (GameObject)Instantiate(popUpObject, Vector3.one, Quaternion.identity);
        
        popUpInstance.transform.parent = this.gameObject.transform.parent;
        popUpInstance.transform.localPosition = new Vector3(0f, 0f, -154f);
        popUpInstance.transform.localScale = Vector3.one;
    }

    void ShowOfferPopup(GameObject go)
    {
        GameObject popUpObject = (GameObject)Resources.Load("Prefabs/OfferPopup");
        GameObject popup = (GameObject)Instantiate(popUpObject, Vector3.one, Quaternion.identity);
        // The offer popup is parented to this scene at z -20 with panel depth 15, and the tap is
        // logged to both event trackers.
        popup.transform.parent = this.gameObject.transform;
        popup.transform.localPosition = new Vector3(0f, 0f, -20f);
        popup.GetComponent<UIPanel>().depth = 15;
        popup.transform.localScale = Vector3.one;
        popup.GetComponent<OfferPopupScript>().ShowOffer();
        GameEvents.LogEvent("Offer-Button-Tap");
        GAEvents.LogEvent(GAEvents.GAEventType.Navigation, "Offer-Button-Tap");
    }

    void ShowPopupWithMessage(string message)
    {
        // Both the OK and cancel callbacks of the shared popup now go to OnPopupCancel, so either
        // button just closes it.
        m_Popup.m_sOkFunctionName = "OnPopupCancel";
        // An empty message asks for gems.
        m_Popup.Show(
            string.IsNullOrEmpty(message) ? "You need more gems.\n\nWould you like to buy some?" : message,
            PopUpType.MessagePopup,
            null);
    }

    void CheckAndShowChangeCharacterMessage()
    {
        // The popup is shown when the stored count is a multiple of 5 (0, 5, 10, and so on) or
        // when the just-completed flag is set. The count is incremented on every call regardless.
        int _GameCount = LocalStorage.Instance.GetInt("changeCharacterMessageFreq");

        bool lastLeveljustCompleted = LocalStorage.Instance.GetBool("CharacterChallengeJUSTCompleted");

        if (_GameCount % 5 == 0 || lastLeveljustCompleted)
        {
            m_ChangeCharacterMessage.SetActive(true);
            m_hud.m_AddButton.GetComponent<TweenScale>().enabled = true;
        }

        LocalStorage.Instance.SetInt("changeCharacterMessageFreq", _GameCount + 1);
    }

    void OnPopupCancel()
    {
        m_Popup.Close();
    }

    /// <summary>
    /// Spawns a new gift popup under this object's parent, each one at a lower z than the previous,
    /// and sets this scene as its callback target.
    /// </summary>
    void ShowAskForHelpGiftPopup()
    {
        m_GiftPopupZIndex -= 5;
        GameObject giftPopupInstance = (GameObject)Instantiate(m_FriendsGiftPopup, Vector3.one,Quaternion.identity);
        giftPopupInstance.transform.parent = this.gameObject.transform.parent;
        giftPopupInstance.transform.localPosition = new Vector3(0f,0f,(float)m_GiftPopupZIndex);
        giftPopupInstance.transform.localScale = Vector3.one;

        giftPopupInstance.GetComponent<FriendsGiftPopupScript>().m_Target = this;
        giftPopupInstance.GetComponent<FriendsGiftPopupScript>().AskGiftsFromFriends();
    }
    
    /// <summary>
    /// Callback for the gift request made in PopulateScreen. A null or empty gift list shows
    /// nothing.
    /// </summary>
    void GiftsAvailabelForPlayer(GiftPopupType popupType, List<Gift> gifts)
    {
        if(gifts != null && gifts.Count > 0)
        {
            m_GiftPopupZIndex -= 5;
            GameObject giftPopupInstance = (GameObject)Instantiate(m_FriendsGiftPopup, Vector3.one, Quaternion.identity);
            giftPopupInstance.transform.parent = this.gameObject.transform.parent;
            giftPopupInstance.transform.localPosition = new Vector3(0f,0f,(float)m_GiftPopupZIndex);
            giftPopupInstance.transform.localScale = Vector3.one;
            
            giftPopupInstance.GetComponent<FriendsGiftPopupScript>().m_Target = this;
            giftPopupInstance.GetComponent<FriendsGiftPopupScript>().ShowAcceptGifts(popupType, gifts);
        }
    }

    /// <summary>
    /// Called back by the gift popup. The HUD is refreshed whether or not accepting succeeded.
    /// </summary>
    public void GiftsAccepted(bool status)
    {
        if (status)
        {
            print ("Gifts accepted successfully");
        }
        else
        {
            print ("Gifts accept failed");
        }
        m_hud.Refresh();
    }
    
    void PlaySound(AudioClip sound)
    {
        if(GameManager.Instance.m_bSoundFXOn)
        {
            // Plays through the AudioSource on this object's parent, and only when sound effects
            // are turned on.
            AudioSource _audioSource = this.gameObject.transform.parent.GetComponent<AudioSource>();
            _audioSource.PlayOneShot(sound);
        }
    }

    void GetTinyRunForFreeOnTap(GameObject go)
    {
        // Opens the store page in the system browser or store app.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.tinyrun&hl=en");
    }


    private void RefreshHud()
    {
        m_hud.Refresh();
    }

    #endregion
}
