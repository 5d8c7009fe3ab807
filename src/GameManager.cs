/*
 * Keeps one persistent GameManager that holds race tuning values, the current game state, level
 * and player data, and owns the shared AudioSource used for music and effects. Awake publishes the
 * static Instance at once and defers the rest of setup by 0.2 seconds to LoadGameDetails. That
 * step starts the services, loads the power distribution, ensures a MessengerHelper exists,
 * applies first-run defaults and cheats, subscribes to Messenger events, sets gravity and reloads
 * the current scene. During a race, players register into m_InGamePlayers, and the LevelComplete,
 * UpdatePlayerStats and Neutralize handlers act on that list; each scene load clears the list and
 * rescans the platforms. Pause, resume, quit and unhandled exceptions save local storage.
 */
using UnityEngine;
using Soomla.Store;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

[System.Serializable]
public class PlayerNames
{
    public int m_PlayerId;

	public string m_sPlayerName;

	public bool m_bTaken;

    public UIAtlas m_AssociatedAtlas;

    public bool m_bPlayerLocked;
}

[System.Serializable]
public class CharacterSheet
{
	public string m_sCharacterFamily;

	public string m_CollectionName;

	public string m_SpriteAnimationName;
}

public class GameManager : MonoBehaviour
{
    public float m_fAppVersion;

    /// <summary>
    /// Assigned in Awake, so whichever GameManager woke last is the one every static access sees.
    /// </summary>
    public static GameManager Instance;

	#region Game Variables
	
	public float m_fGameMoveSpeed;

	public float m_fGameJumpSpeed;

    public float m_fOnSlopeSpeedIncreaseFactor;

    public float m_fSpeedRunFactor;

    public float m_fRetainSpeedInvokeInterval;

    public float m_fRetainSpeedFactor;

    public float m_fDistanceOnPlatform;

    public float m_fRespawnTime;
	
	public bool m_IsAllAiMode;

    public float m_DistanceDivideFactor;

    public float m_PortalPointsMultiplyFactor;

    public int m_iEggHitPoints;

	public int m_iEggDefendPoints;

    public int m_iPortalDefendPoints;

    public int m_iShieldPoints;

    public int m_iOneStarPoints;

    public int m_iTwoStarPoints;

    public int m_iThreeStarPoints;

    public int m_iCoinsConversionFactor;
	
	/// <summary>
	/// LoadGameDetails overwrites this with 25, so any value set in the inspector does not survive
	/// setup.
	/// </summary>
	public int m_iTotalLevelCount;
	
	public GameState	    m_GameState;
	
	public GameMode 		m_GameMode;
	
	/// <summary>
	/// This flag and m_bGive10000Coins are read once by Cheats during LoadGameDetails.
	/// </summary>
	public bool         	m_bDeleteSaveData;

    public bool             m_UnlockAllLevels;

    public bool             m_IsKindle;

    public bool             m_bGive10000Coins;
    #endregion

	[HideInInspector]
	public int              m_iCoinsCollectedByPlayer = 0;

    [HideInInspector]
    public int              m_iDistanceTravelled;

    [HideInInspector]
    public string           m_sTimeTaken;

    #region Input and Randomizing Values
	GameObject	m_Player;
    #endregion

	public CharacterSheet[] m_CharacterSheets;
    #region Physics Variables
    public float m_fGravity;

    public float m_fObstacleFeedBackForce;

    public float m_fEnemyFeedBackForce;
    #endregion

    #region Level variables
    [HideInInspector]
    public int              m_iCurrentLevelNo;

    public int              m_CurrentGamePlayLevelNumber;

    public string           m_CurrentSceneName;

    [HideInInspector]
    public static float             m_fDefaultTimeScale;

    public float            m_fGameFinishTimeThreshold;

    [HideInInspector]
    public AsyncOperation   m_LoadOperation;

    [HideInInspector]
    public bool             m_CalledChangeLevel;

	public List<LevelStats>    m_LevelStatsList = new List<LevelStats>();

    [HideInInspector]
    public string           m_sBestTime;

	public List<PodiumData> m_TimeChart = new List<PodiumData>();

	public List<PlayerController> m_InGamePlayers = new List<PlayerController>();

    private bool            m_PlatformListPopulated;
	
	/// <summary>
	/// Rebuilt by PopulatePlatforms at setup and after every scene load; it holds the transforms of
	/// every Platform found in the scene.
	/// </summary>
	public List<Transform>  m_CurrentLevelPlatformList = new List<Transform>();

    #region Power Collection List

    public bool             m_bRetainPower;

    public bool             m_bPowerCollectionProbability;

    /// <summary>
    /// Assign through m_PowerCollectionControlList, not this field, so that the AI receives the new
    /// lists.
    /// </summary>
    private List<PowerStruct> _m_PowerCollectionControlList = new List<PowerStruct>();

    #endregion

    #endregion

	#region Player Variables

    /// <summary>
    /// Keyed by player name; UpdatePlayerStats and Neutralizer index it with m_sPlayerName.
    /// </summary>
    public Dictionary<string, GameStats> m_GameStats;

	public List<PlayerInfo> m_LobbyPlayers = new List<PlayerInfo>();

    public System.Guid          m_SessionId;
	
	public List<Material> 	m_PlayerTrailMaterials = new List<Material>();

    public LevelInfo            m_CurrentLevel;

    public InAppPurchaseManager InAppPurchase;

	/// <summary>
	/// Static, so it outlives any single GameManager; Start copies the saved coin total into it.
	/// </summary>
	public static PlayerStats m_PlayerStats = new PlayerStats();

    public bool                 m_bIsMenuMusicPlaying;

    public FacebookSDK Facebook;
	#endregion
	
	/// <summary>
	/// Set when the type is first used and refreshed each time the app returns to the foreground.
	/// </summary>
	public static System.DateTime LAST_ON_FOCUS_TIMESTAMP = System.DateTime.Now;
    public bool didStartAdAfterRace;
    public bool didTapNextAfterRace;

    AudioClip _OriginalClip;
	
    public List<PowerStruct> m_PowerCollectionControlList
    {
        get { return _m_PowerCollectionControlList; }
        // Each assignment pushes every entry's m_PowerList to GenericAiInterface; changing the
        // list in place does not push anything.
        set
        {
            _m_PowerCollectionControlList = value;

            foreach (PowerStruct powerStruct in _m_PowerCollectionControlList)
            {
                GenericAiInterface.PowerUpCollectionList(powerStruct.m_PowerList);
            }
             
        }
    }
    
    /// <summary>
    /// Returns the first entry whose is_ai is false, or null when m_GameStats is null or holds no
    /// human entry; Dictionary order is not defined, so with several human entries the one chosen
    /// is arbitrary.
    /// </summary>
    public GameStats m_HumanStats
    {
        get
        {
            GameStats gameStats = null;

            if( m_GameStats != null )
            {
                gameStats = m_GameStats.FirstOrDefault( kv => kv.Value.is_ai == false ).Value;
            }

            return gameStats;
        }
    }
    
    /// <summary>
    /// Both audio flags are thin wrappers over Settings, so they persist wherever Settings stores
    /// them.
    /// </summary>
    public bool m_bMusicOn
    {
        get { return Settings.IsBackgroundMusicOn; }
        set { Settings.IsBackgroundMusicOn = value; }
    }

    public bool m_bSoundFXOn
    {
        get { return Settings.IsSoundFxOn; }
        set { Settings.IsSoundFxOn = value; }
    }

    public bool IsSpellFallInstalled
    {
        get
        {  
            return IsAppInstalled("com.velvevan.android.wizardduel");
        }
    }

    public bool IsNinJumpDashInstalled
    {
        get
        {
            return IsAppInstalled("com.velvevan.njdash");
        }
    }


    public bool IsAppInstalled(string bundleID)
    {
        return CheckIfAndroidAppIsInstalled (bundleID);
    }

    /// <summary>
    /// Asks the Android PackageManager, through JNI, for the package's launch intent. A null
    /// intent, which is what Android returns for a package that is not installed or has no launcher
    /// entry, and any caught exception, both produce false.
    /// </summary>
    private bool CheckIfAndroidAppIsInstalled(string packageName)
    {
        int flags = 0;
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");

        
        AndroidJavaObject launchIntent = null;
        try
        {
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", packageName);
        }
        catch (UnityException exception)
        {
            Debug.Log("UnityException" + exception.Message);

        }
        catch(System.Exception exception)
        {
            Debug.Log("exception" + exception.Message);
            
        }

        if (launchIntent == null)
            return false;

        return true;
    }
    
    /// <summary>
    /// Only Instance and storage validation happen right away; Facebook, InAppPurchase,
    /// m_fDefaultTimeScale and the event listeners stay unset for the first 0.2 seconds, until
    /// LoadGameDetails runs.
    /// </summary>
    void Awake()
    {
        Instance = this;
        LocalStorage.Instance.ValidateStorage();
        
        Invoke("LoadGameDetails",0.2f);
    }

    void LoadGameDetails()
    {
        Facebook = new FacebookSDK();
        PushNotificationManager.Register();
        
        InAppPurchase = InAppPurchaseManager.Instance;

        SocialManager.CheckFacebookToken((bool status) =>
        {
            Debug.Log("Facebook Token Status - "+ status);
        });

        JuneAdColony.getInstance().Initialize();

        m_iTotalLevelCount = 25;

        m_fDefaultTimeScale = Time.timeScale;

        FlurrySessionManager.instance.FlurryStartSession();

        // Goes through the property setter, so the AI receives the default power lists as well.
        m_PowerCollectionControlList = Util.DeSerializeFromResource<List<PowerStruct>>("PowerDistribution");
        
        // Creates a helper only when none exists; GameInitializer removes any duplicates.
        if (FindObjectOfType(typeof(MessengerHelper)) == null)
        {
            GameObject msgHlpr = new GameObject("MessengerHelper");
            msgHlpr.AddComponent<MessengerHelper>();
            Messenger.AssignMessengerHelper(msgHlpr);        
        }

        // On first launch the profile is wiped and rebuilt, and both music and sound effects are
        // turned on.
        if (PlayerProfile.IsFirstTime)
        {
            PlayerProfile.ClearAll();
            PlayerProfile.Initialize();
            m_bMusicOn = true;
            m_bSoundFXOn = true;
        }

        // Runs after the first-run reset, so cheat values are applied on top of the fresh profile
        // and then saved.
        Cheats();
        
        Application.targetFrameRate = 120;

        // Survives scene loads; OnLevelWasLoaded refreshes the data that belongs to each scene.
        DontDestroyOnLoad(gameObject);

        AttachEventListeners();

        // Gravity points down the Y axis; for example, m_fGravity 20 gives (0, -20, 0).
        Physics.gravity = new Vector3(0.0f, -m_fGravity, 0.0f);
        //populate the initial platform list.
        PopulatePlatforms();
        SceneManager.ChangeScene(SceneManager.CurrentScene);
    }
	
	/// <summary>
	/// Runs before the delayed LoadGameDetails. It needs an AudioSource on this GameObject and
	/// caches its clip so StartMenuMusic can restore it after StartMusic swaps clips.
	/// </summary>
	void Start()
    {
        Application.RegisterLogCallback(HandleException);
		m_PlayerStats.m_iTotalCoins = PlayerProfile.Coins;
        AudioSource audioSource = GetComponent<AudioSource>();
        _OriginalClip = audioSource.clip;
    }

    void Update()
    {
        // On Android, Unity reports the back button as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (SceneManager.CurrentScene == "MainMenu")
            {
                Etcetera.ShowAlert("Quit", "Do you want to quit the game?", "Yes", "No", (string buttonName) =>
                   {
                       if (buttonName == "Yes")
                       {

                           // Suspends the profile first, so its state is saved before the app
                           // quits.
                           PlayerProfile.ApplicationOnSuspending();
                           Application.Quit();
                       }
                   });
            }
            else if (m_GameState == GameState.GamePlay || m_GameState == GameState.Pause)
            {
                Etcetera.ShowAlert("Quit", "Do you want to quit the race?", "Yes", "No", (string buttonName) =>
                   {
                       if (buttonName == "Yes")
                       {
                           // Restores the time scale before leaving, because a paused or slowed
                           // race may have changed it; the state is set directly, so menu music is
                           // not started here.
                           Time.timeScale = m_fDefaultTimeScale;
                           m_GameState = GameState.Menu;
                           SceneManager.PopScene();
                       }
                   });
            }
            else if (m_GameState == GameState.InteractiveNinjaAd)
            {
                // Uses ChangeGameState so the menu music is restarted when returning from the ad.
                ChangeGameState(GameState.Menu);
            }
            else
            {
                // Every other state leaves the current scene without asking for confirmation.
                SceneManager.PopScene();
            }
        }
    }

    void OnLevelWasLoaded(int levelNo)
    {
        // Controllers from the previous scene are gone, so the list is emptied; new ones register
        // again through PlayerSpawnComplete or RegisterGhost.
        m_InGamePlayers.Clear();
        PopulatePlatforms();
    }
    void PopulatePlatforms()
    {
        m_CurrentLevelPlatformList.Clear();
        // FindObjectsOfType returns only active objects, so inactive platforms are not listed;
        // when none are found the list stays empty.
        Platform[] platformArray = FindObjectsOfType(typeof(Platform)) as Platform[];

        if (platformArray.Length > 0)
        {
            for (int i = 0; i < platformArray.Length; i++)
            {
                m_CurrentLevelPlatformList.Add(platformArray[i].transform);
            }
        }
    }
	
    void Cheats()
    {
        if (m_bDeleteSaveData)
        {
            RestoreToFactoryDefaults();
        }

        if (m_bGive10000Coins)
        {
			PlayerProfile.Coins = 10000;
        }
        
        // Saves every time, even when neither cheat flag is set.
        PlayerProfile.Save();
        
    }

    void AttachEventListeners()
    {
		
        // These handlers belong to an object that survives scene loads, so all four events are
        // marked permanent with the Messenger below.
        Messenger.AddListener<GameObject>("LevelComplete", LevelComplete);
		
        Messenger.AddListener<List<PodiumData>>("UpdatePlayerStats", UpdatePlayerStats);
		
        Messenger.AddListener<GameObject>("StartRace", StartEngine);
		
		Messenger.AddListener<NeutralizerObject>("Neutralize", Neutralizer);
		
		Messenger.MarkAsPermanent("Neutralize");
		
		Messenger.MarkAsPermanent("StartRace");
		
		Messenger.MarkAsPermanent("LevelComplete");
		
		Messenger.MarkAsPermanent("UpdatePlayerStats");
    }
	
	void StartEngine( GameObject go)
	{
        if (m_GameMode == GameMode.SinglePlayer)
        {
        }
	}

    /// <summary>
    /// This method and RegisterGhost both append without checking for duplicates, so registering
    /// the same object twice makes it appear twice in the list.
    /// </summary>
    public void PlayerSpawnComplete(GameObject go)
    {
        PlayerController playerController = go.GetComponent<PlayerController>();

        m_InGamePlayers.Add(playerController);
        
    }

    public void RegisterGhost(GameObject go)
    {
        PlayerController playerController = go.GetComponent<PlayerController>();

        m_InGamePlayers.Add(playerController);
    }
    
	void LevelComplete(GameObject go)
	{
        
        // The state is set directly rather than through ChangeGameState, so the menu music is not
        // started on the way to the winning screen.
        m_GameState = GameState.Menu;
        SceneManager.ChangeScene("WinningScreen", true);

      
	}
	
    /// <summary>
    /// Rebuilds m_TimeChart from the podium list in its given order, then fills every player's
    /// GameStats and passes them all to GameStats.HandleGameOver. For example, if A finishes first
    /// in 10.5 and B second in 12.0, every entry gets time_p1 10.5 and time_p2 12.0, A's
    /// opponent_positions gains "B:2|" and B's gains "A:1|".
    /// </summary>
    void UpdatePlayerStats(List<PodiumData> list)
    {
        //positions dictionary

        m_TimeChart.Clear();
        Dictionary<string,string> positions = new Dictionary<string,string>();
        
        for (int i = 0; i < list.Count; i++)
        {
            m_TimeChart.Add(list[i]);

			foreach (PlayerController playerController in m_InGamePlayers)
			{
				if(playerController.m_sPlayerName == list[i].m_sPlayerName)
				{
					// Builds strings of the form "type-name-time" for each in-game player whose
					// name matches, keyed by podium index.
					string data = playerController.m_sPlayerType + "-" + playerController.m_sPlayerName + "-" + list[i].m_sFinishedTime;
					print(data);
					
					positions.Add(i.ToString(),data);
				}
			}

        }

        if( m_GameStats != null )
        {
            foreach( var data in list )
            {
                // In multiplayer, finishers without a stats entry are skipped; in other modes
                // every finisher is expected to have one.
                if( m_GameStats.ContainsKey( data.m_sPlayerName ) == false && GameManager.Instance.m_GameMode == GameMode.Multiplayer )
                {
                    continue;
                }

                // Each finisher's time is copied into every entry's matching time slot; positions
                // outside 1 to 4 fill no slot but still set the entry's own fields.
                switch( data.m_iFinishedPosition )
                {
                    case 1:
                        {
                            m_GameStats.ForEach( kv => kv.Value.time_p1 = data.m_fFinishedTimeFloat );
                        } break;
                    case 2:
                        {
                            m_GameStats.ForEach( kv => kv.Value.time_p2 = data.m_fFinishedTimeFloat );
                        } break;
                    case 3:
                        {
                            m_GameStats.ForEach( kv => kv.Value.time_p3 = data.m_fFinishedTimeFloat );
                        } break;
                    case 4:
                        {
                            m_GameStats.ForEach( kv => kv.Value.time_p4 = data.m_fFinishedTimeFloat );
                        } break;
                }

                m_GameStats[ data.m_sPlayerName ].ending_pos = data.m_iFinishedPosition;
                m_GameStats[ data.m_sPlayerName ].player_time = data.m_fFinishedTimeFloat;

                var others = m_GameStats.FilterList( kv => kv.Value.player_name != data.m_sPlayerName );

                others.ForEach( kv => 
                {
                    var val = kv.Value;
                    val.opponent_positions += data.m_sPlayerName + ":" + data.m_iFinishedPosition + "|";
                } );
            }

            var gameStats = new List< GameStats >();
            foreach( var pair in m_GameStats) gameStats.Add( pair.Value );
            GameStats.HandleGameOver( gameStats );
        }
    }

    /// <summary>
    /// Also handles the music: Menu starts the menu music if it is not already playing, GamePlay
    /// and InteractiveNinjaAd stop it, and any other state leaves the music as it is.
    /// </summary>
    public void ChangeGameState(GameState gameState)
    {
        m_GameState = gameState;

        if (gameState == GameState.Menu && !m_bIsMenuMusicPlaying)
            StartMenuMusic();

        if (gameState == GameState.GamePlay && m_bIsMenuMusicPlaying)
            StopMenuMusic();

        if (gameState == GameState.InteractiveNinjaAd && m_bIsMenuMusicPlaying)
            StopMenuMusic();
    }
	
    public void ChangeLevel(int levelNumber)
    {
        m_CurrentGamePlayLevelNumber = levelNumber;
        // Swaps in the level's power distribution through the setter, so the AI receives it before
        // the "Loading" scene loads.
        m_PowerCollectionControlList = ZoneManager.GetLevelInfoByLevelNumber(levelNumber).PowerDistribution;
        Application.LoadLevel("Loading");
    }

    public void ChangeScene(string sceneName)
    {
        m_CurrentSceneName = sceneName;
        Application.LoadLevel("Loading");
    }
    
    /// <summary>
    /// PauseGame and ResumeGame only set the state; they change neither the time scale nor the
    /// music.
    /// </summary>
    public void PauseGame()
    {
        m_GameState = GameState.Pause;
    }
    
    public void ResumeGame()
    {
        m_GameState = GameState.GamePlay;
    }

    public LevelStats GetLevelStats(int levelNumber)
    {
        // Returns the first match, or null when no stats exist for that level.
        return m_LevelStatsList.FirstOrDefault(ls => ls.m_iLevelNumber == levelNumber);
    }

    #region Audio Functions
    /// <summary>
    /// m_bIsMenuMusicPlaying is true whenever this AudioSource is playing music started here,
    /// including by StartMusic, so this method does nothing until StopMenuMusic clears the flag.
    /// </summary>
    public void StartMenuMusic()
    {
        if( m_bMusicOn && !m_bIsMenuMusicPlaying )
        {
            AudioSource audioSource = GetComponent<AudioSource>();

            audioSource.volume = 0.7f;
            audioSource.clip = _OriginalClip;
            audioSource.Play();
            m_bIsMenuMusicPlaying = true;
        }
    }
    public void StopMenuMusic()
    {
        GetComponent<AudioSource>().Stop();
        m_bIsMenuMusicPlaying = false;
    }
    /// <summary>
    /// Uses the same gate as StartMenuMusic, so a new track is loaded only after StopMenuMusic; the
    /// clip is loaded from Resources by fileName.
    /// </summary>
    public void StartMusic(string fileName, float volume)
    {
        if (m_bMusicOn && !m_bIsMenuMusicPlaying)
        {
            AudioSource audioSource = GetComponent<AudioSource>();
            audioSource.volume = volume;
            audioSource.clip = Resources.Load<AudioClip>(fileName);
            audioSource.Play();
            m_bIsMenuMusicPlaying = true;
        }
    }
	
	public void PlaySoundEffect(AudioClip clip)
    {
        if (m_bSoundFXOn)
        {
            // PlayOneShot plays over the current music without replacing the source's clip.
            GetComponent<AudioSource>().PlayOneShot(clip);
        }
    }

    #endregion
	
    void OnApplicationQuit()
    {
        print("OnApplicationQuit");
        LocalStorage.Instance.SaveWithHash();
    }
    
    /// <summary>
    /// Registered in Start; only entries logged as exceptions trigger a save, other log types are
    /// ignored.
    /// </summary>
    protected void HandleException(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            Util.Log("[GameManager] Unhandled exception occured");
            LocalStorage.Instance.SaveWithHash();
        }
    }

    void OnApplicationPause(bool pause)
    {
        Util.Log("*** OnApplicationPause - " + pause);

        // true means the app is going to the background, false means it is coming back.
        if (pause)
            TinyRunApplicationToBackground(); //Inactive
        else
            TinyRunApplicationToForeground(); //Active
    }

    void TinyRunApplicationToBackground()
    {
        Util.Log("*** TinyRunApplicationToBackground () ");

        // Suspends the profile, ends the Flurry session and saves storage with a hash, in that
        // order.
        PlayerProfile.ApplicationOnSuspending();
        FlurrySessionManager.instance.FlurryEndSession();
        LocalStorage.Instance.SaveWithHash();
    }

    void TinyRunApplicationToForeground()
    {
        Util.Log("*** TinyRunApplicationToForeground () ");

		// Storage is validated again on return, in the same way Awake validates it.
		LocalStorage.Instance.ValidateStorage();
        InAppPurchaseManager.Instance.RequestProductData();

		LAST_ON_FOCUS_TIMESTAMP = System.DateTime.Now;

        // Restarts the Flurry session that was ended when the app went to the background.
        if( FlurrySessionManager.FlurrySessionEnded )
        {
            FlurrySessionManager.instance.FlurryStartSession();
        }
		
		// The flag is cleared only once the check succeeds, so the install event is logged a
		// single time; until then it is checked again on every return to the foreground.
		if (Settings.IsTappedOnInstallButtonOfNinjump)
		{
			Util.Log ("[*** NINJUMP CLASSIC ***] IsTappedOnInstallButtonOfNinjump : TRUE ");

			if (IsSpellFallInstalled)
			{
				Util.Log ("[*** NINJUMP CLASSIC ***] IsNinJumpInstalled : TRUE ");
				GameEvents.LogEvent("SFInteractiveAd_SpellFallInstalled");
				Settings.IsTappedOnInstallButtonOfNinjump = false;
			}

		}

		if (Settings.IsTappedOnInstallButtonOfNJDash)
		{
			Util.Log ("[*** NJDASH ***] IsTappedOnInstallButtonOfNJDash : TRUE ");

			if (IsNinJumpDashInstalled)
			{
				Util.Log ("[*** NJDASH  ***] IsNinJumpDashInstalled : TRUE ");
				GameEvents.LogEvent("NJDashInstalled");
				Settings.IsTappedOnInstallButtonOfNJDash = false;
			}
			
		}

		AdHandler.GetAdSniffer();
    }

    public void Neutralizer(NeutralizerObject sender)
    {
        // Ignored in multiplayer games.
        if (m_GameMode == GameMode.Multiplayer)
            return;

        string msg = string.Empty;
        string oppRank = string.Empty;
        string oppState = string.Empty;

		// Every registered player except the sender is frozen and has hit_by_timefreeze raised by
		// one; their rank and state are appended with "-" separators, so two opponents ranked 2
		// and 3 give oppRank "-2-3".
		foreach (PlayerController receiver in m_InGamePlayers)
		{	
			//Do not neutralize if the target player is same as the attacking player
			
			if (sender.m_Player.m_iPlayerID != receiver.m_iPlayerID)
			{
                oppRank = oppRank + "-" + receiver.m_iPlayerCurrentRank.ToString();
                oppState = oppState + "-" + receiver.m_sPlayerState;
                 
				receiver.Neutralize(PowerUpType.TimeFreeze);

                Instance.m_GameStats[receiver.m_sPlayerName].hit_by_timefreeze++;
			}
            
		}

        // The sender receives PowerHit with its own rank, the power name and the joined opponent
        // strings; DontRequireReceiver keeps this from failing when no handler exists.
        sender.m_Player.BroadcastMessage("PowerHit", new object[] { sender.m_Player.m_iPlayerCurrentRank, "TimeFreeze", oppRank, oppState }, SendMessageOptions.DontRequireReceiver);

		Messenger.Broadcast<bool>("TimeSlowEffect",true);
		
		msg = sender.m_Player.m_sPlayerName + " slowed down time";
		
        Messenger.Broadcast<string>("UpdateConsoleWindow", msg);
    }
	
	/// <summary>
	/// Compares case-insensitively but returns the stored spelling, so "ABC" matches family "Abc"
	/// and returns "Abc". Unmatched names fall back to the first sheet, so m_CharacterSheets must
	/// not be empty.
	/// </summary>
	public string GetFamilyNameForCharacter(string characterName)
	{
		foreach (CharacterSheet charSheet in m_CharacterSheets)
		{
			if(charSheet.m_sCharacterFamily.ToLower() == characterName.ToLower())
			{
				return charSheet.m_sCharacterFamily;
			}
		}
		
		return m_CharacterSheets[0].m_sCharacterFamily;
	}

    /// <summary>
    /// The prefab is chosen by isPlayerAI: the generic AI player when true, the generic human
    /// player when false.
    /// </summary>
    public GameObject GetGenericPlayerPrefabByMode(GameMode gameMode, bool isPlayerAI)
    {
        GameObject playerPrefab = null;

        if (isPlayerAI)
        {
            playerPrefab = (GameObject)Resources.Load("Characters/GenericAIPlayer");

        }
        else
        {
            playerPrefab = (GameObject)Resources.Load("Characters/GenericPlayer");

        }
        return playerPrefab;
    }

    /// <summary>
    /// For a sheet whose m_CollectionName is "Abc", this loads "CharacterAtlases/Abc/Abc";
    /// unmatched names load the first sheet's atlas.
    /// </summary>
    public GameObject GetCharacterSheetByName(string characterName)
    {
        foreach (CharacterSheet charSheet in m_CharacterSheets)
		{
			if(charSheet.m_sCharacterFamily.ToLower() == characterName.ToLower())
			{
                string charSheetPath = string.Format("CharacterAtlases/{0}/{1}", charSheet.m_CollectionName, charSheet.m_CollectionName);
                return (GameObject)Resources.Load(charSheetPath);
			}
		}
		
		//Returning the first Character Sheet by Default
        string basePath = string.Format("CharacterAtlases/{0}/{1}", m_CharacterSheets[0].m_CollectionName, m_CharacterSheets[0].m_CollectionName);
		return (GameObject)Resources.Load(basePath);
    }

    /// <summary>
    /// The character name is written onto the loaded prefab itself, so objects instantiated from it
    /// afterwards start with that name; in single player the whole SetPlayerInstance setup is
    /// applied to the prefab as well.
    /// </summary>
    public GameObject GetPlayerPrefab( PlayerInfo playerInfo, GameMode gameMode, bool isPlayerAI )
    {
        var characterName = playerInfo.m_sCharacterName;

        GameObject playerPrefab = GetGenericPlayerPrefabByMode(gameMode, isPlayerAI);

        PlayerController pc = playerPrefab.GetComponent<PlayerController>();

        pc.m_sCharacterName = characterName;

        if (gameMode == GameMode.SinglePlayer)
        {
            SetPlayerInstance(playerInfo, playerPrefab);
        }
        
        return playerPrefab;
    }

    /// <summary>
    /// Needs tk2dSpriteAnimator and AnimationControl on the object and a matching atlas. For
    /// character "Abc" in family "Abc", it loads the library from
    /// "CharacterAnimations/AbcSpriteAnimation" and plays "AbcRun" as the default clip.
    /// </summary>
    public void SetPlayerInstance(PlayerInfo playerInfo, GameObject playerInstance)
    {
        PlayerController pc = playerInstance.GetComponent<PlayerController>();
        pc.m_sCharacterName = playerInfo.m_sCharacterName;
        pc.m_sPlayerName = playerInfo.m_sPlayerName;

        GameObject charSheetGO = GetCharacterSheetByName(playerInfo.m_sCharacterName);

        Util.Log("[GameManager] SetPlayerInstance CharacterName - " + playerInfo.m_sCharacterName);
        
		tk2dSpriteAnimator animator = playerInstance.GetComponent<tk2dSpriteAnimator>();
        
        //get the sprite collection data from the CharacterSheet
        tk2dSpriteCollectionData data = charSheetGO.GetComponent<tk2dSpriteCollectionData>();
        
        //Load the sprite animation according to the player character
        GameObject animObject = (GameObject)Resources.Load(string.Format("CharacterAnimations/{0}SpriteAnimation", GetFamilyNameForCharacter(playerInfo.m_sCharacterName)));
        animator.Library = animObject.GetComponent<tk2dSpriteAnimation>();

        animator.DefaultClipId = animator.GetClipIdByName(playerInfo.m_sCharacterName+"Run");
        animator.Play(playerInfo.m_sCharacterName+"Run");

        // Set the sprite for trail. Make sure that the trail sprites are of first frame of profile run
        foreach (PlayerTrail trail in pc.m_TrailObjectArray)
        {
            tk2dSprite trailSprite = trail.GetComponent<tk2dSprite>();
            // Every trail uses sprite 1 of the character's collection.
            trailSprite.SetSprite(data, 1);
        }

        // correct the player's animation name.
        AnimationControl playerAnimControl = playerInstance.GetComponent<AnimationControl>();
        playerAnimControl.m_PlayerAnimatedSprite = animator ;
        playerAnimControl.m_sPlayerAtlas = playerInfo.m_sCharacterName;
        
		// Enabled last, once the library, default clip and AnimationControl link are all in place.
		animator.enabled = true;
		
    }
    
    /// <summary>
    /// Matches the exact material name, case-sensitively, such as "AbcTrail" for "Abc", and returns
    /// null when none exists.
    /// </summary>
    public Material GetPlayerTrailMaterialByName(string characterName)
    {
        string matName = characterName + "Trail";

		foreach (Material mat in m_PlayerTrailMaterials)
		{
			if(mat.name == matName)
			{
                return mat;
			}
		}
		
		return null;
    }

    /// <summary>
    /// Although static, it uses Instance, so Instance must already be set; Cheats calls it after
    /// Awake has assigned Instance. It logs out of Facebook if a session is active, deletes all
    /// local storage and rebuilds the profile.
    /// </summary>
    public static void RestoreToFactoryDefaults()
    {
        Debug.LogWarning( "[!!! WARNING !!!] Restoring to Factory Defaults" );
        
        if( FacebookCombo.isSessionValid() == true ) FacebookCombo.logout();
    	
        LocalStorage.Instance.DeleteAll();

        PlayerProfile.Initialize();
        Instance.m_bMusicOn = true;
        Instance.m_bSoundFXOn = true;
    }
    
}
