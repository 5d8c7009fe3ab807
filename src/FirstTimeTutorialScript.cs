/*
 * Runs a first-launch tutorial whose progress is an integer saved in LocalStorage under
 * CURRENT_TUTORIAL_KEY, which also picks which of the m_Tutorials panels is visible.
 * ShowInitialTutorials reads the saved step, shows nothing once it is 3 or more, and jumps from
 * the Facebook step to name entry when already logged in or offline. The race button saves step 1
 * and starts a single level-1 race with the local player plus AI fillers. The Facebook login and
 * skip buttons both lead to LoadPlayerNameEnterTutorial (step 2). The name button saves the name,
 * stores -1 and moves to the zone selection scene.
 */
using P31.ThirdParty.Facebook.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FirstTimeTutorialScript : MonoBehaviour
{
    /// <summary>
    /// Key of the saved tutorial step; this script writes 1 (after the first race), 2 (name entry)
    /// and -1 (finished).
    /// </summary>
    public static String CURRENT_TUTORIAL_KEY = "current_tutorial_index";
    /// <summary>
    /// Panels indexed by step; EnableCurrentTutorial addresses elements 0 to 2, so the list needs
    /// at least three entries.
    /// </summary>
    public List<GameObject> m_Tutorials;

    /// <summary>
    /// In-memory copy of the saved step, refreshed from LocalStorage by ShowInitialTutorials.
    /// </summary>
    private int m_CurrentTutorialIndex;
    /// <summary>
    /// Receives the "ShowPlayerProfileOverridePopup" message when Facebook reports an already
    /// existing account.
    /// </summary>
    public GameObject m_Target;

    public GameObject m_GoRaceButton;

    //Facebook login tutorial
    public GameObject m_FacebookLoginButton;
    public GameObject m_SkipFacebookButton;
    public GameObject m_Tutorial0Character;
    public GameObject m_Tutorial0MessageBox;
    /// <summary>
    /// Spinner shown only while a Facebook login started from this tutorial is pending.
    /// </summary>
    public UISprite m_Loader;

    // Player name enter tutorial
    public UIInput m_PlayerNameInput;
    public GameObject m_PlayerNameEnterButton;
    public GameObject m_Tutorial1Character;
    public GameObject m_Tutorial1MessageBox;

    /// <summary>
    /// Subscribes the four button handlers; they must be wired before any tap reaches them, and the
    /// loader starts hidden.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(m_FacebookLoginButton).onClick += new UIEventListener.VoidDelegate (OnFacebookLoginTap);
        UIEventListener.Get(m_SkipFacebookButton).onClick += new UIEventListener.VoidDelegate (OnFacebookSkipButtonTap);
        
        UIEventListener.Get(m_PlayerNameEnterButton).onClick += new UIEventListener.VoidDelegate (PlayerNameGoButtonTapped);

        UIEventListener.Get(m_GoRaceButton).onClick += new UIEventListener.VoidDelegate (GoRaceOnTap);

        m_Loader.gameObject.SetActive(false);
    }

    public void ShowInitialTutorials()
    {
        m_CurrentTutorialIndex = LocalStorage.Instance.GetInt(CURRENT_TUTORIAL_KEY);
        // A saved step of 3 or more means the tutorial is done, so no panel changes.
        if(m_CurrentTutorialIndex >= 3) return;

        // Already Logged In to Facebook
        if(m_CurrentTutorialIndex == 1 && GameManager.Instance.Facebook.IsLoggedIn)
        {
            // Already logged in at the Facebook step: the login panel is skipped and the name
            // field is prefilled with the Facebook first name.
            m_PlayerNameInput.text = GameManager.Instance.Facebook.FirstName;
            m_PlayerNameInput.enabled = true;

            m_CurrentTutorialIndex = 2;
            // Saving step 2 makes the next launch resume at name entry instead of the Facebook
            // step.
            LocalStorage.Instance.SetInt(CURRENT_TUTORIAL_KEY, m_CurrentTutorialIndex);
            EnableCurrentTutorial();
            return;
        }
        else if (m_CurrentTutorialIndex==1 && Application.internetReachability == NetworkReachability.NotReachable ) {
            m_PlayerNameInput.enabled = true;
            m_CurrentTutorialIndex = 2;
            LocalStorage.Instance.SetInt(CURRENT_TUTORIAL_KEY, m_CurrentTutorialIndex);
            EnableCurrentTutorial();
            return;
        }

        // Other steps, such as 0 or 2, are shown exactly as saved.
        EnableCurrentTutorial();
    }

    void OnSubmit(string playerName)
    {
        PlayerProfile.PlayerName = playerName;
        PlayerProfile.Save();
    }   

    private void GoRaceOnTap(GameObject go){

        // Step 1 is saved before the race starts, so returning to this tutorial later opens the
        // Facebook panel.
        LocalStorage.Instance.SetInt(CURRENT_TUTORIAL_KEY, 1);
        
        // Each tutorial race gets empty stats and a new session id.
        GameManager.Instance.m_GameStats = new Dictionary<String, GameStats>();
        GameManager.Instance.m_SessionId = Guid.NewGuid();

        GameManager.Instance.m_CurrentGamePlayLevelNumber = 1;
        // m_CurrentLevel must be set before CreatePlayers, because CreateAiPlayers reads its
        // MapName.
        GameManager.Instance.m_CurrentLevel = ZoneManager.GetLevelInfoByLevelNumber(1);
        
        CreatePlayers();
        GameManager.Instance.ChangeGameState(GameState.GamePlay);
        GameManager.Instance.ChangeLevel(GameManager.Instance.m_CurrentGamePlayLevelNumber);  
    }

    void PlayerNameGoButtonTapped(GameObject go) {
        String playerName = m_PlayerNameInput.text;
        // An empty name is ignored and the name panel stays open.
        if(String.IsNullOrEmpty(playerName)) return;

        OnSubmit(playerName);
        // -1 marks name entry as finished.
        LocalStorage.Instance.SetInt(CURRENT_TUTORIAL_KEY, -1);

        GameManager.Instance.m_GameMode = GameMode.SinglePlayer;
        GameManager.Instance.ChangeGameState(GameState.Menu);
        // The tutorial scene is popped before the zone selection scene is pushed.
        SceneManager.RemoveTopSceneFromStack();
        SceneManager.PushScene("ZoneSelectionScene", true);
    }

    private void EnableCurrentTutorial()
    {
        // Every panel is hidden before one is shown, so exactly one is visible; the index must lie
        // in 0..2.
        m_Tutorials[0].SetActive(false);
        m_Tutorials[1].SetActive(false);
        m_Tutorials[2].SetActive(false);

        m_Tutorials[m_CurrentTutorialIndex].SetActive(true);
        // Step 1 is the Facebook panel; showing it logs an analytics event tagged with days since
        // install.
        if(m_CurrentTutorialIndex == 1)
        {
            GameEvents.LogEvent("Tutorial-FB-Shown", new Dictionary<string,string> { { "DS", PlayerProfile.DaysSinceInstall.ToString()} });
            GAEvents.LogEvent(GAEvents.GAEventType.Design, "Tutorial-FB-Shown", new Dictionary<string,string> { { "DS", PlayerProfile.DaysSinceInstall.ToString()} });
        }
    }

    public void OnCloseButtonTapped(GameObject go)
    {
        Destroy(gameObject);
    }

    void LoadPlayerNameEnterTutorial()
    {
        // Moves to step 2 and saves it first, so an interrupted animation still resumes at name
        // entry.
        m_CurrentTutorialIndex = 2;        
        LocalStorage.Instance.SetInt(CURRENT_TUTORIAL_KEY, m_CurrentTutorialIndex);
        m_PlayerNameInput.enabled = true;

        // Each step-0 tween starts from where its element currently sits, so the slide-out has no
        // jump.
        m_Tutorial0Character.GetComponent<TweenPosition>().from = new Vector3(m_Tutorial0Character.transform.localPosition.x, m_Tutorial0Character.transform.localPosition.y, m_Tutorial0Character.transform.localPosition.z);    
        m_Tutorial0MessageBox.GetComponent<TweenPosition>().from =new Vector3 (m_Tutorial0MessageBox.transform.localPosition.x, m_Tutorial0MessageBox.transform.localPosition.y, m_Tutorial0MessageBox.transform.localPosition.z);
        
        m_Tutorial0Character.GetComponent<TweenPosition>().Play(true);
        m_Tutorial0MessageBox.GetComponent<TweenPosition>().Play(true);

        // The step-1 tweens end at each element's current local position, so they slide in to
        // their laid-out place.
        m_Tutorial1Character.GetComponent<TweenPosition>().to = new Vector3(m_Tutorial1Character.transform.localPosition.x, m_Tutorial1Character.transform.localPosition.y, m_Tutorial1Character.transform.localPosition.z);
        m_Tutorial1MessageBox.GetComponent<TweenPosition>().to = new Vector3(m_Tutorial1MessageBox.transform.localPosition.x, m_Tutorial1MessageBox.transform.localPosition.y, m_Tutorial1MessageBox.transform.localPosition.z); 

        // With the finish method name cleared, no named callback is sent when the message-box
        // tween ends.
        m_Tutorial1MessageBox.GetComponent<TweenPosition>().callWhenFinished = "";
    }

    void OnFacebookSkipButtonTap(GameObject go)
    {
        GameEvents.LogEvent("Tutorial-Later-Tap", new Dictionary<string,string> { { "DS", PlayerProfile.DaysSinceInstall.ToString()} });
        GAEvents.LogEvent(GAEvents.GAEventType.Design, "Tutorial-Later-Tap", new Dictionary<string,string> { { "DS", PlayerProfile.DaysSinceInstall.ToString()} });
        // Skipping goes to name entry without logging in; the name field is left as it was.
        LoadPlayerNameEnterTutorial();
    }
    void OnFacebookLoginTap(GameObject go)
    {
        GameEvents.LogEvent("Tutorial-FB-Tap", new Dictionary<string,string> { { "DS", PlayerProfile.DaysSinceInstall.ToString()} });
        GAEvents.LogEvent(GAEvents.GAEventType.Design, "Tutorial-FB-Tap", new Dictionary<string,string> { { "DS", PlayerProfile.DaysSinceInstall.ToString()} });

        // Both buttons and the name field are disabled while login is pending, so a second tap
        // cannot start another login or skip.
        m_SkipFacebookButton.GetComponent<BoxCollider>().enabled = false;
        m_FacebookLoginButton.GetComponent<BoxCollider>().enabled = false;
        m_PlayerNameInput.enabled = false;
        m_Loader.gameObject.SetActive(true);

        // The result comes back through FacebookOnLogin.
        GameManager.Instance.Facebook.Login(FacebookOnLogin);
    }

    void FacebookOnLogin(FacebookAuthStatus status, IDictionary<string, object> profile)
    {
        // The loader is hidden whatever the status is.
        m_Loader.gameObject.SetActive(false);
        if (status == FacebookAuthStatus.Success)
        {
            // On success the name field is prefilled with the Facebook first name before moving to
            // name entry.
            m_PlayerNameInput.text = GameManager.Instance.Facebook.FirstName;
            LoadPlayerNameEnterTutorial();
            
            GameEvents.LogEvent("Tutorial-FB-Connected", new Dictionary<string,string> { { "DS", PlayerProfile.DaysSinceInstall.ToString()} });
            GAEvents.LogEvent(GAEvents.GAEventType.Design, "Tutorial-FB-Connected", new Dictionary<string,string> { { "DS", PlayerProfile.DaysSinceInstall.ToString()} });
        }
        else if (status == FacebookAuthStatus.AlreadyExists)
        {
            // For an existing account the profile is handed to m_Target and this tutorial is
            // destroyed, but only when a target is set.
            if(m_Target != null)
            {                
                m_Target.SendMessage("ShowPlayerProfileOverridePopup", profile, SendMessageOptions.DontRequireReceiver);
                DestroyObject(gameObject);
            }            
        }
        else if (status == FacebookAuthStatus.Failed)
        {
            // After a failed login the controls are enabled again so the player can retry or skip.
            m_SkipFacebookButton.GetComponent<BoxCollider>().enabled = true;
            m_FacebookLoginButton.GetComponent<BoxCollider>().enabled = true;
            m_PlayerNameInput.enabled = true;
        }
    }

    void CreatePlayers()
    {
        // The lobby is rebuilt from scratch, with the local player at index 0 and AI players after
        // it.
        GameManager.Instance.m_LobbyPlayers.Clear();

        PlayerInfo playerInfo = new PlayerInfo();
        playerInfo.m_sCharacterName = PlayerProfile.CurrentCharacterName;
        playerInfo.m_sPlayerName = PlayerProfile.PlayerName;
        GameManager.Instance.m_LobbyPlayers.Add(playerInfo);
        
        CreateAiPlayers();
    }


    void CreateAiPlayers()
    {
        // Cancels any pending Invoke of "CreateAiPlayer" on this behaviour before filling the
        // lobby directly.
        CancelInvoke("CreateAiPlayer");
        // Fills the lobby to four entries; with the single local player this runs three times, and
        // each request gets the current list.
        while(GameManager.Instance.m_LobbyPlayers.Count < 4) {
            PlayerInfo player = AILevelManager.GetAIForMap(GameManager.Instance.m_CurrentLevel.MapName, GameManager.Instance.m_LobbyPlayers);

            print ("AIPlayer - " + player.m_sPlayerName);

            GameManager.Instance.m_LobbyPlayers.Add(player);
        }
    }
}
