/*
 * Shows the pre-race popup for the current level: it lists the level's challenges one row at a
 * time, fills the lobby with the player and AI opponents, and shows friends' results when logged
 * in to Facebook. Start wires the buttons and the popup cancel hook, builds the lobby, then calls
 * PopulateChallengesForLevel. That order matters because CreateAiPlayers turns the play button on,
 * and PopulateChallengesForLevel hides it again until the rows have appeared. Rows are revealed by
 * timed Invoke calls that share m_ChallengeAnimationIndex, and friend data arrives through
 * callbacks into PopulateFriendsList. Tapping play spends one energy point, logs the spend to both
 * event loggers and switches to gameplay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
// ChallengePopupScript : 
//------------------------------------------------------------------------------
public class ChallengePopupScript : AccountMigrationScreen
{
    public GameObject	            m_PlayButton;
    public GameObject	            m_BackButton;
	public GameObject	            m_HintButton;
    public UILabel		            m_MapName;
    /// <summary>
    /// Fixed pool of challenge rows. A level's challenges fill them in order, and challenges beyond
    /// the pool's size are not shown.
    /// </summary>
    public List<UIChallengeItem>    m_ChallengesList;

    public GameObject               m_FriendsGrid;
    public FacebookLoginButton      m_FacebookLoginButton;

    /// <summary>
    /// Row pool for friends. PopulateFriendsList fills one row per friend and hides the rest.
    /// </summary>
    public List<FriendListItem>     m_FriendsList;
    public UILabel                  m_NoFriendsLabel;
    /// <summary>
    /// Spinner shown while a friends request is pending; PopulateFriendsList hides it when the
    /// callback arrives.
    /// </summary>
    public UISprite                 m_Loader;

    /// <summary>
    /// Level last passed to PopulateChallengesForLevel. The login handler reuses it for its friends
    /// request and its event parameters.
    /// </summary>
    private LevelInfo			        m_LevelInfo;
    /// <summary>
    /// Next row that AnimateChallenge reveals. It is reset to 0 on each populate and advanced once
    /// per queued reveal.
    /// </summary>
    private int					        m_ChallengeAnimationIndex;

    //--------------------------------------------------------------------------
    // Start :
    //--------------------------------------------------------------------------
    void Start()
    {
        // Frees assets that nothing references any more before this popup builds its UI.
        Resources.UnloadUnusedAssets();
        UIEventListener.Get(m_PlayButton).onClick += new UIEventListener.VoidDelegate(OnPlaySelect);
        UIEventListener.Get(m_BackButton).onClick += new UIEventListener.VoidDelegate(OnBackSelect);
		UIEventListener.Get(m_HintButton).onClick += new UIEventListener.VoidDelegate(ShowPowerIntro);

        UIEventListener.Get(m_FacebookLoginButton.gameObject).onClick += new UIEventListener.VoidDelegate(OnFacebookLoginTap);
        // m_Popup is not declared in this class. It is given this object and a method name as a
        // string, so OnPopupCancel must keep exactly that name.
        m_Popup.m_ListenerObject    = this.gameObject;
        m_Popup.m_sCancelFunctionName = "OnPopupCancel";

        m_Loader.gameObject.SetActive(false);
        CreatePlayers();

        PopulateChallengesForLevel(GameManager.Instance.m_CurrentLevel);
    }
    
    //--------------------------------------------------------------------------
    // PopulateChallengesForLevel :
    //--------------------------------------------------------------------------
    public void PopulateChallengesForLevel( LevelInfo levelInfo )
    {
        m_LevelInfo					= levelInfo;
        // Reset so that the first queued AnimateChallenge call reveals row 0.
        m_ChallengeAnimationIndex   = 0;
		// Hidden until every row has appeared; the end of this method decides when it comes back.
		m_PlayButton.SetActive( false );
		
		m_MapName.text				= m_LevelInfo.Name;
        
        // Every row is cleared and hidden first, so rows left over from a level with more
        // challenges do not stay visible.
        foreach( UIChallengeItem challengeItem in m_ChallengesList )
        {
            if( null != challengeItem.m_ChallengeText )
            {
                challengeItem.m_ChallengeText.text		    = string.Empty;
            }

            if( null != challengeItem.gameObject )
            {
                challengeItem.gameObject.active     = false;
            }
        }

		// Reveal times step by half a second. With three challenges, the rows appear at 0.5, 1.0
		// and 1.5 s and the play button at 2.0 s.
		float delay									= 0.5f;
        bool  hasUncompletedChallenges              = false;
		int	currentChallengeRow						= 0;
		foreach( ChallengeInfo challengeInfo in m_LevelInfo.Challenges )
		{
			// Challenges beyond the number of rows are skipped.
			if( currentChallengeRow < m_ChallengesList.Count )
			{
				UIChallengeItem challengeItem 	= m_ChallengesList[currentChallengeRow];
				challengeItem.m_ChallengeText.text = challengeInfo.Description;
				// A done challenge gets the tick sprite and an open one gets the quest sprite.
				challengeItem.m_TickMark.spriteName	= challengeInfo.IsCompleted ? "popup_correct" : "popup_quest";
				challengeItem.gameObject.active		= true;

				currentChallengeRow++;

				// Hidden again right after filling, so the queued AnimateChallenge call makes it
				// appear. The calls fire in delay order, so each call reveals the next row.
				challengeItem.gameObject.active		= false;
				this.Invoke ( "AnimateChallenge", delay ); 
				delay += 0.5f;

                if( false == challengeInfo.IsCompleted)
                {
                    hasUncompletedChallenges = true;
                }

                // Only open challenges with a GEM award show their message line.
                if( false == challengeInfo.IsCompleted && challengeInfo.AwardType == "GEM")
                {
                    challengeItem.m_ChallengeResponse.text = challengeInfo.Message;
                    challengeItem.m_ChallengeResponse.gameObject.SetActive(true);
                }
			}
		}
		
		//If there are no uncompleted challenge, display all challenges and then the play button
		if( false == hasUncompletedChallenges )
		{
			// Drops every reveal just queued and shows the rows at once, walking back from the
			// last filled row to row 0.
			this.CancelInvoke("AnimateChallenge");
			while( currentChallengeRow > 0 )
			{
				currentChallengeRow--;
				UIChallengeItem challengeItem 	= m_ChallengesList[currentChallengeRow];
				challengeItem.gameObject.SetActive(true);
			}
			
			m_PlayButton.SetActive( true );
		}
		else  //Display all challenges first and then the play button
		{
            // delay has already grown 0.5 s past the last row's reveal, so the button appears
            // after the final row.
            this.Invoke( "EnablePlayButton", delay );
		}

        // When logged in, the login button is hidden and the loader shows until the friends
        // callback arrives. When logged out, the friends grid and the no-friends label are hidden
        // and login is offered instead.
        if( GameManager.Instance.Facebook.IsLoggedIn )
		{
			m_FacebookLoginButton.gameObject.SetActive( false );
			
			m_FriendsGrid.SetActive( false );
			m_Loader.gameObject.SetActive( true );
			SocialManager.GetFriendsInLevel( m_LevelInfo, PopulateFriendsList );
		}
		else
		{
			m_FriendsGrid.SetActive( false );
			m_NoFriendsLabel.gameObject.SetActive( false );
			m_FacebookLoginButton.gameObject.SetActive( true );
			m_FacebookLoginButton.IsEnabled = true;
			
			m_FacebookLoginButton.ShowMessage( "Login to see your friends score" );
		}
    }
    
    //--------------------------------------------------------------------------
    // OnPlaySelect :
    //--------------------------------------------------------------------------
	private void OnPlaySelect(GameObject go)
	{
		// Takes this popup's scene off the stack before play starts.
		SceneManager.RemoveTopSceneFromStack();

		// Each race starts with a fresh stats dictionary and a new session id.
		GameManager.Instance.m_GameStats = new Dictionary<string, GameStats>();
		GameManager.Instance.m_SessionId = Guid.NewGuid();
		
		// Spending from full starts the refill clock now. Without this, EnergyBarScript.Update
		// would count from whenever energy last became full and could grant points at once.
		// Example: at 5 of 5, the clock resets and energy drops to 4.
		if( PlayerProfile.CurrentEnergyPoints == PlayerProfile.MaxEnergyPoints)
		{
			PlayerProfile.LastEnergyRefillTime 	= DateTime.Now;
		}
		
		PlayerProfile.CurrentEnergyPoints--;
		
		PlayerProfile.LastPlayedTime  			= DateTime.Now;

		//Bedded Events
		string eventName 						= "Energy-Lost";
		// The same event name and parameters go to both GameEvents and GAEvents. LS is the
		// gameplay level number, not m_LevelInfo.
		Dictionary<string, string> eventParam	= new Dictionary<string, string>();
		eventParam.Add("VIA", "Map");
		eventParam.Add("LS", GameManager.Instance.m_CurrentGamePlayLevelNumber.ToString());
		GameEvents.LogEvent(eventName, eventParam);

		//GA Events
		eventName = "Energy-Lost";
		eventParam = new Dictionary<string, string>();
		eventParam.Add("VIA", "Map");
		eventParam.Add("LS", GameManager.Instance.m_CurrentGamePlayLevelNumber.ToString());
		GAEvents.LogEvent(GAEvents.GAEventType.Gameplay, eventName, eventParam );

		GameManager.Instance.ChangeGameState( GameState.GamePlay );
		GameManager.Instance.ChangeLevel( GameManager.Instance.m_CurrentGamePlayLevelNumber );

        // When ads are on and none is already pending, this flags one to show and counts this
        // race.
        if (Settings.IsAdEnabled && !Settings.IsShowAd)
        {
            Settings.IsShowAd = true;
            Settings.RaceCount++;
        }
	}
	

	private int GetZoneIndexForZone( string zoneName )
	{
		int i = 0;
		foreach(ZoneInfo zoneInfo in ZoneManager.AllZones )
		{
			if( zoneInfo.Name == zoneName )
			{
				return i;
			}
			
			i++;
		}
		
		return i;
	}


    //--------------------------------------------------------------------------
    // OnBackSelect : 
    //--------------------------------------------------------------------------
    private void OnBackSelect(GameObject go)
    {
        SceneManager.PopScene(false);
    }
    
    /// <summary>
    /// Called by name through Invoke from PopulateChallengesForLevel. Each call reveals the row at
    /// m_ChallengeAnimationIndex and advances the index, so renaming the method stops the reveal.
    /// </summary>
    private void AnimateChallenge()
    {
        UIChallengeItem challengeItem = m_ChallengesList[m_ChallengeAnimationIndex];
        challengeItem.gameObject.SetActive(true);
        
		m_ChallengeAnimationIndex++;
    }

	/// <summary>
	/// Invoked by name once the last row's reveal time has passed.
	/// </summary>
	private void EnablePlayButton()
	{
		m_PlayButton.SetActive(true);
	}
    
    //--------------------------------------------------------------------------
    // OnDisable :
    //--------------------------------------------------------------------------
    void OnDisable()
    {
        StopAllCoroutines();
    }

	/// <summary>
	/// Loads the help popup prefab and places it beside this popup under the same parent. Local
	/// scale is set back to one after parenting, because assigning transform.parent keeps world
	/// scale. The added UIPanel at depth 15 gives it its own draw layer.
	/// </summary>
	private void ShowPowerIntro( GameObject go) 
	{
		GameObject powerIntro = (GameObject)Resources.Load("Prefabs/PowerIntroPopup");
		GameObject powerIntroInstance = (GameObject)Instantiate( powerIntro, Vector3.one, Quaternion.identity);

		powerIntroInstance.transform.parent 				= this.gameObject.transform.parent;
		powerIntroInstance.transform.localPosition 			= new Vector3(0,0,-154.0f);

		UIPanel panel = powerIntroInstance.AddComponent<UIPanel>();
		panel.depth = 15;
		powerIntroInstance.transform.localScale				= Vector3.one;

		GameEvents.LogEvent("Help-Button-Tap");
		GAEvents.LogEvent(GAEvents.GAEventType.Navigation, "Help-Button-Tap");
	}

	/// <summary>
	/// Rebuilds the lobby from scratch: the local player goes in first with the current character
	/// and name, and AI players fill the rest.
	/// </summary>
	void CreatePlayers()
    {
        GameManager.Instance.m_LobbyPlayers.Clear();
        
        PlayerInfo playerInfo       = new PlayerInfo();
        playerInfo.m_sCharacterName = PlayerProfile.CurrentCharacterName;
        playerInfo.m_sPlayerName    = PlayerProfile.PlayerName;
        GameManager.Instance.m_LobbyPlayers.Add( playerInfo );
        
        CreateAiPlayers();
    }
    
    void CreateAiPlayers()
    {
        this.CancelInvoke("CreateAiPlayer");
        // Adds AI until the lobby holds four players. Each pick is passed the current lobby list
        // and the current gameplay level's map name. With only the player present, three AI are
        // added.
        while( GameManager.Instance.m_LobbyPlayers.Count < 4 )
        {
			string currentMapName = ZoneManager.GetLevelInfoByLevelNumber(GameManager.Instance.m_CurrentGamePlayLevelNumber).MapName;
			PlayerInfo aiPlayerInfo = AILevelManager.GetAIForMap(currentMapName, GameManager.Instance.m_LobbyPlayers);
			GameManager.Instance.m_LobbyPlayers.Add( aiPlayerInfo );
        }

		// Turns play on. When called from Start, PopulateChallengesForLevel runs next and hides it
		// again.
		m_PlayButton.SetActive( true );
    }

    	
	//--------------------------------------------------------------------------
	//  OnFacebookLoginTap : 
	//--------------------------------------------------------------------------
	private void OnFacebookLoginTap( GameObject go )
	{
		// Disabled while login is pending. The failed and already-exists branches of
		// FacebookOnLogin enable it again.
		m_FacebookLoginButton.IsEnabled = false;
		
		m_FacebookLoginButton.ShowMessage( "Connecting facebook...");
		GameManager.Instance.Facebook.Login(FacebookOnLogin);
	}
	
	//--------------------------------------------------------------------------
	//  PopulateFriendsList : 
	//--------------------------------------------------------------------------
	private void PopulateFriendsList( List<FacebookFriend> facebookFriends )
	{
		// Friends callback. The loader is hidden whatever the result.
		m_FacebookLoginButton.gameObject.SetActive( false );
		m_Loader.gameObject.SetActive( false );
		
		// A null or empty result shows the no-friends label. The grid stays hidden, as it was set
		// before the request.
		if( null == facebookFriends || facebookFriends.Count < 1)
		{
			//Show dont have friends
			m_NoFriendsLabel.gameObject.SetActive( true );
			return;	
		}
		
		m_NoFriendsLabel.gameObject.SetActive( false );
		m_FriendsGrid.SetActive( true );
		
		int currentRow	= 0;
		foreach( FriendListItem friendListRow in m_FriendsList )
		{
			// Rows fill in list order; rows past the friend count are hidden, and friends past the
			// row count are not shown. Example: 2 friends and 5 rows fill rows 0 and 1 and hide
			// rows 2 to 4.
			if( currentRow < facebookFriends.Count )
			{
				FacebookFriend friend = facebookFriends[currentRow];

				friendListRow.gameObject.SetActive(true);

				// Best time is rounded to two decimals, so 12.3456 shows as 12.35.
				friendListRow.m_Time.GetComponent<UILabel>().text = string.Format("{0}", Math.Round(friend.BestTime, 2));

				friendListRow.ShowStars( friend.ChallengesCompleted );

				friendListRow.m_ProfilePic.GetComponent<ImageDownloader>().ShowImageFromURL( friend.ImageURL);
				currentRow++;
			}
			else
			{
				friendListRow.gameObject.SetActive (false );
			}
		}
		
	}
	
	//--------------------------------------------------------------------------
	//  FacebookOnLogin : 
	//--------------------------------------------------------------------------
	private void FacebookOnLogin( FacebookAuthStatus status, IDictionary<string, object> profile)
	{
        // The returned profile is stored for every status before branching.
        m_ProfileObject = profile;

		if( status == FacebookAuthStatus.Success)
		{
			m_FacebookLoginButton.ShowMessage( "Fetching friends...");
			// On success, friends are fetched for the level stored by PopulateChallengesForLevel
			// and delivered through OnFacebookFriendFetched.
			SocialManager.GetFriendsInLevel( m_LevelInfo, OnFacebookFriendFetched );

			//Bedded Events
			string eventName 						= "FBLogin-Connect";
			Dictionary<string, string> eventParam	= new Dictionary<string, string>();
			eventParam.Add("VIA", string.Format("GS-L{0}-FBLogin", m_LevelInfo.LevelNumber ));
			GameEvents.LogEvent(eventName, eventParam);
			
			//GA Events
			eventName = "FBLogin-Connect";
			eventParam = new Dictionary<string, string>();
			eventParam.Add("VIA", string.Format("GS-L{0}-FBLogin", m_LevelInfo.LevelNumber ));
			GAEvents.LogEvent(GAEvents.GAEventType.OptionalLogin, eventName, eventParam );
		}
        else if (status == FacebookAuthStatus.AlreadyExists)
        {
            m_FacebookLoginButton.IsEnabled = true;
            m_FacebookLoginButton.ShowMessage("Account already exists!");

            // Passes the returned profile on to the profile override popup.
            ShowPlayerProfileOverridePopup(profile);
        }
		else if (status == FacebookAuthStatus.Failed)
		{
			m_FacebookLoginButton.IsEnabled = true;
			m_FacebookLoginButton.ShowMessage( "Failed to login! Try again" );
			//Bedded Events
			string eventName 						= "FBLogin-Cancel";
			Dictionary<string, string> eventParam	= new Dictionary<string, string>();
			eventParam.Add("VIA", string.Format("GS-L{0}-FBLogin", m_LevelInfo.LevelNumber ));
			GameEvents.LogEvent(eventName, eventParam);
			
			//GA Events
			eventName = "FBLogin-Cancel";
			eventParam = new Dictionary<string, string>();
			eventParam.Add("VIA", string.Format("GS-L{0}-FBLogin", m_LevelInfo.LevelNumber ));
			GAEvents.LogEvent(GAEvents.GAEventType.OptionalLogin, eventName, eventParam );
		}
	}
	
	//--------------------------------------------------------------------------
	//  OnFacebookFriendFetched : 
	//--------------------------------------------------------------------------
	private void OnFacebookFriendFetched( List<FacebookFriend> facebookFriends )
	{
		m_FacebookLoginButton.gameObject.SetActive( false );
		
		PopulateFriendsList( facebookFriends );
	}

    /// <summary>
    /// Called by name through the cancel hook set on m_Popup in Start.
    /// </summary>
    private void OnPopupCancel()
    {
        m_Popup.Close();
    }
}
