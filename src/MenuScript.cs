/*
 * Drives the post-race results screen and, in MessageDisplay, a label that rotates random
 * messages. On Start, MenuScript wires its buttons, increments the race counter read by the ad
 * logic, and reads GameManager's time chart to give each podium slot a character animation and
 * name. It plays a sound chosen by the human player's finish position. In single-player it also
 * fills the challenges, the coin breakdown and, when logged into Facebook, friends' scores that
 * arrive later through PopulateFriendsList. Everything must be read before Start's last steps,
 * which clear GameManager's game stats and session id. Play Again and Next both set GameManager
 * flags and hand off to AdManagerScript.ShowAd, except on the first race, where
 * CheckIfTutorialRace sends the player to the main menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.mirelix.snf;
using UnityEngine;

public class MenuScript : MonoBehaviour 
{

private LevelInfo m_LevelInfo;
/// <summary>
/// Set in Awake to the most recently awoken results screen, so other scripts can reach it.
/// </summary>
public static MenuScript instance;

public GameObject m_PlayAgainButton;
public GameObject m_PlayNextButton;
public GameObject m_RateUsButton;

private float m_fSliderValue;
private LevelStats m_FinishedLevelStats;
private bool m_bRatingFinished;

/// <summary>
/// Indexed by chart slot 0 to 3, in chart order rather than finish order; Start hides each slot
/// that has no chart entry.
/// </summary>
public tk2dSpriteAnimator[] m_PlayersAnimatedSprite;
public UILabel[] m_PlayerNames;

private PodiumData m_PlayerData;
private int m_LevelNumber;

public AudioClip m_WinSound;
public AudioClip m_RunnerUp;
public AudioClip m_LoseSound;

private string m_TimeChartString = string.Empty;
public Podium m_PodiumAdjust;

/// <summary>
/// The same list object GameManager holds, read in Start to find this level's stats entry.
/// </summary>
private List<LevelStats> m_LocalStatsList;

public PopUp m_PopUpWindow;
public GameObject m_LowEnergyPopup;
public GameObject m_LowEnergyOkButton;

public List<UIChallengeItem> m_ChallengesList;
public UILabel m_TotalCoinsLabel;
public UILabel m_TimeTaken;

public GameObject m_FriendsGrid;
public List<FriendListItem> m_FriendsList;
public UILabel m_NoFriendsLabel;
public UISprite m_Loader; 

public GameObject m_CoinsDetailsButton;
public GameObject m_CoinsPopup;
public GameObject m_CoinsPopupOkButton;

public UILabel m_CoinsPowerCollected;
public UILabel m_CoinsEarlyCompletion;
public UILabel m_CoinsOpponentHit;
public UILabel m_CoinsHitsByOpponent;
public UILabel m_CoinsDeaths;

public GameObject m_SinglePlayerResults;

public GameObject m_EmailShareButton;
public GameObject m_FacebookShareButton;
public GameObject m_BottomCenter;

/// <summary>
/// Runs before any Start, so instance is set before other scripts' Start methods read it.
/// </summary>
private void Awake()
{
	instance = this;
}

private void Start()
{
	// Releases assets nothing references any more before the screen loads character animation
	// libraries in SetAnimationPrefix.
	Resources.UnloadUnusedAssets();
	
	UIEventListener.Get(m_PlayAgainButton).onClick += OnPlayAgainClick;
	UIEventListener.Get(m_PlayNextButton).onClick += OnNextClick;
	UIEventListener.Get(m_RateUsButton).onClick += OnRateUsClick;
	UIEventListener.Get(m_LowEnergyOkButton).onClick += LowEnergyOkTap;
	UIEventListener.Get(m_CoinsDetailsButton).onClick += ShowCoinsDetailsPopup;
	UIEventListener.Get(m_CoinsPopupOkButton).onClick += HideCoinsdeatilsPopup;
	UIEventListener.Get(m_EmailShareButton).onClick += OnEmailShareButtonClicked;
	UIEventListener.Get(m_FacebookShareButton).onClick += OnFacebookShareButtonClicked;
    Util.Log(" Settings.RaceCountForDFPandNative ++ : " + Settings.RaceCountForDFPandNative);
    // Incremented once each time this screen starts, which is once per finished race;
    // OnPlayAgainClick logs the value before showing an ad.
    Settings.RaceCountForDFPandNative++;
    Util.Log(" Settings.RaceCountForDFPandNative ++ : " + Settings.RaceCountForDFPandNative);


    m_BottomCenter.SetActive(true);
    m_Loader.gameObject.SetActive(false);
    // m_LevelInfo is set only here, for single-player; it is used again only in the single-player
    // friends lookup further down.
    if (GameManager.Instance.m_GameMode == GameMode.SinglePlayer)
    {
        m_LevelInfo = GameManager.Instance.m_CurrentLevel;
        m_SinglePlayerResults.SetActive(true);
        m_PlayNextButton.SetActive(true);
    }

    m_bRatingFinished = false;
    // The chart and level stats are read only when a GameManager object exists in the scene.
    if(FindObjectOfType(typeof(GameManager))!=null)
    {
		m_LocalStatsList = GameManager.Instance.m_LevelStatsList;
		m_LevelNumber    = GameManager.Instance.m_CurrentGamePlayLevelNumber;
		m_FinishedLevelStats = GameManager.Instance.GetLevelStats(m_LevelNumber);

		
		List<PodiumData> ChartData = GameManager.Instance.m_TimeChart;
		
		float FirstPlayerTime  = 0.0f;
		float SecondPlayerTime = 0.0f;

		for(int i=0;i<ChartData.Count;++i)
		{
			PodiumData PD = ChartData[i];
			if(PD.m_iFinishedPosition == 1)
			{
				FirstPlayerTime = PD.m_fFinishedTimeFloat; 
			}
			if(PD.m_iFinishedPosition == 2)
			{
				SecondPlayerTime = PD.m_fFinishedTimeFloat; 
			}
		}


		// Fills four podium slots from the chart. Example: a chart with 2 entries fills slots 0
		// and 1 and hides slots 2 and 3. A chart entry with no matching sprite is skipped.
		for(int i=0;i<4;++i)
		{
		  
			if(i < ChartData.Count)
			{
				if(i >= m_PlayersAnimatedSprite.Length)
				{
					continue;
				}
				
				PodiumData PD = ChartData[i];
				string CharacterName = PD.m_sCharacterName;
				string PlayerName    = PD.m_sPlayerName;

				
				SetAnimationPrefix(m_PlayersAnimatedSprite[i],PD.m_iFinishedPosition,CharacterName,PlayerName);
				// Spaces become line breaks so that each word of a multi-word name sits on its own
				// line under the sprite.
				m_PlayerNames[i].text = PlayerName.Replace(" ",System.Environment.NewLine);

				// Only the entry tagged "Player", the human racer, is captured as m_PlayerData and
				// gets a result sound.
				if(PD.m_sPlayerTag == "Player")
				{
					if(GameManager.Instance.m_GameMode == GameMode.SinglePlayer)      
					{       
						m_PlayerData = PD;
						
						float StarTwoTime   = PD.m_fFinishedTimeFloat;
						
						float TwoStarCount   = 0;
						float ThreeStarCount = 0;
						
						// Takes the star counts from the first stats entry whose level number
						// matches the level just played.
						foreach(LevelStats LStats in m_LocalStatsList)
						{
							if(LStats.m_iLevelNumber == m_LevelNumber)
							{
								TwoStarCount   = LStats.m_iTwoStarCount;
								ThreeStarCount = LStats.m_iThreeStarCount;
								break;
							}
						}
					}

					if(GameManager.Instance.m_bMusicOn)
					{
						// Finishing 1st plays the win clip, 2nd or 3rd the runner-up clip and 4th
						// the lose clip. Any other value plays nothing.
						switch(PD.m_iFinishedPosition)
						{
						case 1:
							GetComponent<AudioSource>().PlayOneShot(m_WinSound);
							break;
						case 2:
						case 3:
							GetComponent<AudioSource>().PlayOneShot(m_RunnerUp);
							break;
						case 4:
							GetComponent<AudioSource>().PlayOneShot(m_LoseSound);
							break;
						default:
							break;
						}  
					}
					
				}
				
			}
			else
			{
				m_PlayersAnimatedSprite[i].gameObject.active = false;
				m_PlayerNames[i].gameObject.active = false;
			}
		}
		
    }
	// Called directly so the four racer transforms snap onto their anchors after the slots above
	// are filled.
	m_PodiumAdjust.OnEnable();
	if(GameManager.Instance.m_GameMode == GameMode.SinglePlayer)      
	{
		PopulateChallenges();
		m_FriendsGrid.SetActive(false);
		m_NoFriendsLabel.gameObject.SetActive(false);
		
		// The friends request is asynchronous: the loader stays visible until PopulateFriendsList
		// hides it.
		if(GameManager.Instance.Facebook.IsLoggedIn)
		{
			m_Loader.gameObject.SetActive(true);
			SocialManager.GetFriendsInLevel(m_LevelInfo,PopulateFriendsList);
			
		}
		else
		{
			m_NoFriendsLabel.gameObject.SetActive(true);
			m_NoFriendsLabel.text = "Login into facebook to see your friends score";
		}
	}

    // Clears per-race data after everything above has read it; PopulateChallenges reads
    // m_HumanStats, which is left intact.
    GameManager.Instance.m_GameStats = null;
	GameManager.Instance.m_SessionId = System.Guid.Empty;

    ShowDFPadOREveryPlayVideo();

}

 
/// <summary>
/// Shows a DFP ad only when AdManagerScript.AdToShow returns 1, 4, 5, 7 or 8; any other code shows
/// nothing here. The callback only logs.
/// </summary>
private void ShowDFPadOREveryPlayVideo()
{
    int value = AdManagerScript.AdToShow();

    if (value == 1 || value == 4 || value == 5 || value == 7 || value == 8)
    {
        Action callback = () => { Util.Log("callback about to be called"); };
        AdHandler.ShowDFPAd(callback);
    }

}

/// <summary>
/// Checks run in this order: the tutorial race first, then energy. At zero or less energy in
/// single-player, the low-energy popup replaces the bottom bar. Otherwise GameManager is flagged as
/// "ad started, Next not tapped" and ShowAd takes over.
/// </summary>
private void OnPlayAgainClick(GameObject go)
{
	if (CheckIfTutorialRace()) {
		return;
	}
	if(GameManager.Instance.m_GameMode == GameMode.SinglePlayer && PlayerProfile.CurrentEnergyPoints <= 0)      
	{
		m_LowEnergyPopup.SetActive(true);
		m_BottomCenter.SetActive(false);
		return;
	}

    Util.Log(" Settings.RaceCountForDFPandNative : " + Settings.RaceCountForDFPandNative);
    GameManager.Instance.didStartAdAfterRace = true;
    GameManager.Instance.didTapNextAfterRace = false;
	AdManagerScript.ShowAd();
	
}
private void OnRateUsClick(GameObject go)
{
	RateMeManager.ShowRateUs();	
}

private void ShowCoinsDetailsPopup(GameObject go)
{
	m_BottomCenter.SetActive(false);
	
	m_CoinsPopup.SetActive(true);
	
	GameEvents.LogEvent("Magnify-Button-Tap");
    
    GAEvents.LogEvent(GAEvents.GAEventType.Navigation, "Magnify-Button-Tap");

}

private void HideCoinsdeatilsPopup(GameObject go)
{
	m_CoinsPopup.SetActive(false);
	m_BottomCenter.SetActive(true);
	
}

/// <summary>
/// The key is removed before it is added so that any earlier value is replaced. The screen then
/// continues down the same path as Next.
/// </summary>
private void LowEnergyOkTap(GameObject go)
{
	SceneManager.SceneAttributes.Remove("lowEnergy");
	SceneManager.SceneAttributes.Add("lowEnergy",true);
	OnNextClick(null);
	m_BottomCenter.SetActive(true);
}

/// <summary>
/// Same hand-off as Play Again, but with didTapNextAfterRace set to true and no energy check.
/// </summary>
private void OnNextClick(GameObject go)
{
	if (CheckIfTutorialRace()) {
		return;
	}
	if(FindObjectOfType(typeof(GameManager))!=null)
	{
		GameManager.Instance.didStartAdAfterRace = true;
		GameManager.Instance.didTapNextAfterRace = true;
		AdManagerScript.ShowAd();
	}
}

/// <summary>
/// Single-player only: empties the lobby, returns to the menu state and pops back to the zone
/// selection scene.
/// </summary>
private void OnHomeClick(GameObject go)
{
	if (CheckIfTutorialRace()) {
		return;
	}
	if(GameManager.Instance.m_GameMode == GameMode.SinglePlayer)      
	{
		if(FindObjectOfType(typeof(GameManager))!=null)
		{
			GameManager.Instance.m_LobbyPlayers.Clear();
			
			GameManager.Instance.ChangeGameState(GameState.Menu);
			// load zone select 
			SceneManager.PopSceneTo("ZoneSelectionScene",true);
		}
	}
}

/// <summary>
/// The first time this is called, while the stored flag is false, it sets the flag, resets to the
/// menu, pops to MainMenu and returns true so the caller stops. Every later call returns false.
/// </summary>
bool  CheckIfTutorialRace() {
	bool is_tutorial = LocalStorage.Instance.GetBool("is_tutorial_race_played"); 
	if (!is_tutorial) {
		LocalStorage.Instance.SetBool("is_tutorial_race_played",true);
		GameManager.Instance.m_LobbyPlayers.Clear();
		GameManager.Instance.ChangeGameState(GameState.Menu);
		SceneManager.PopSceneTo("MainMenu",true);
		return true;
	}
	return false;
}

/// <summary>
/// Builds the path "CharacterAnimations/{family}SpriteAnimation" from the character's family name
/// and loads it as the library. Positions 1 to 3 play characterName + "Win"; any other position
/// plays "Lose". Example: "Santa" at position 2 is shifted 20 left and 24 up, then plays
/// "SantaWin".
/// </summary>
public void SetAnimationPrefix(tk2dSpriteAnimator sprite, int pos, string characterName, string playerName)
{
	sprite.gameObject.SetActive(true);
	if(characterName == "Santa")
	{
		Vector3 _oldPos =  sprite.gameObject.transform.localPosition;
		sprite.gameObject.transform.localPosition =  new Vector3(_oldPos.x - 20 , _oldPos.y + 24,  _oldPos.z);
	}
	
	GameObject _familyClip = (GameObject)Resources.Load(string.Format("CharacterAnimations/{0}SpriteAnimation", GameManager.Instance.GetFamilyNameForCharacter(characterName)));
	sprite.Library = _familyClip.GetComponent<tk2dSpriteAnimation>();
	if(pos > 0 && pos < 4) {
		sprite.Play(characterName + "Win");
	}
	else {
		sprite.Play(characterName + "Lose");
	}
}

/// <summary>
/// Receives the popup's message text through PopUp's SendMessage, so the case labels must match
/// those strings exactly. A paused game is unpaused first.
/// </summary>
private void OnOkClicked(string message)
{
	if(Time.timeScale == 0)
	{
		Time.timeScale = 1;
	}
	switch(message)
	{
	case "Disconnected from Server!":
		GameManager.Instance.ChangeGameState(GameState.Menu);
		SceneManager.PopSceneTo("MultiplayerGameCreation",true);
		break;
		
	case "Are you sure you want to exit the game?":
		GameManager.Instance.ChangeGameState(GameState.Menu);
		SceneManager.PopSceneTo("MultiplayerGameCreation",true);
		
		break;
	default:
		break;
	}
}
private void OnCancelClicked()
{
	m_PopUpWindow.Close();
}

/// <summary>
/// Clears and hides every challenge row, then fills one row per challenge in order. Challenges
/// beyond the row count are dropped.
/// </summary>
public void PopulateChallenges()
{
	LevelInfo _currentLevel = ZoneManager.GetLevelInfoByLevelNumber(GameManager.Instance.m_CurrentGamePlayLevelNumber);
	GameStats stats = GameManager.Instance.m_HumanStats; 
	int x = 0;
	foreach(UIChallengeItem uiChallenge in m_ChallengesList)
	{
		uiChallenge.m_ChallengeText.text = string.Empty;
		uiChallenge.gameObject.active = false;
	}
	bool animateTimerScale = false;
	foreach(ChallengeInfo challenge in stats.Challenges)
	{
		if( x < m_ChallengesList.Count)
		{
			UIChallengeItem challengeItem = m_ChallengesList[x];
			challengeItem.m_ChallengeText.text = challenge.Description;
			// A completed challenge shows the tick sprite. An incomplete one shows the quest
			// sprite plus its response message.
			challengeItem.m_TickMark.spriteName = challenge.IsCompleted ? "popup_correct" : "popup_quest";
			challengeItem.gameObject.active = true;
			if(!challenge.IsCompleted) {
				challengeItem.m_ChallengeResponse.text = challenge.Message;
				challengeItem.m_ChallengeResponse.gameObject.SetActive(true);
			}

			// Rows not completed in this race are dimmed to half alpha, keeping their RGB.
			if(!challenge.IsRecentlyCompleted)
			{
				
				challengeItem.m_TickMark.color = new Color(challengeItem.m_TickMark.color.r, challengeItem.m_TickMark.color.g, challengeItem.m_TickMark.color.b, 0.5f );
				challengeItem.m_ChallengeText.color = new Color(challengeItem.m_ChallengeText.color.r, challengeItem.m_ChallengeText.color.g, challengeItem.m_ChallengeText.color.b, 0.5f );
				challengeItem.m_ChallengeResponse.color = new Color(challengeItem.m_ChallengeResponse.color.r, challengeItem.m_ChallengeResponse.color.g, challengeItem.m_ChallengeResponse.color.b, 0.5f );
				
			}
			else
			{
				
				animateTimerScale = true;
			}

			++x;
		}				
	}
	m_TotalCoinsLabel.text = string.Format("{0}",GameManager.Instance.m_HumanStats.coins_earned_in_race.ToString());
	// Rounded to two decimals, e.g. 73.456 shows as "73.46".
	m_TimeTaken.text = string.Format("{0}",System.Math.Round(GameManager.Instance.m_HumanStats.player_time,2));

	// When the coin tween ends, the tween invokes AnimationFinished by name, and that method plays
	// the scale back.
	m_TotalCoinsLabel.GetComponent<TweenScale>().callWhenFinished = "AnimationFinished";
	m_TotalCoinsLabel.GetComponent<TweenScale>().Play(true);

	m_CoinsPowerCollected.text = string.Format("{0}",GameManager.Instance.m_HumanStats.coins_earned_powers_collected.ToString());
	m_CoinsEarlyCompletion.text = string.Format("{0}",GameManager.Instance.m_HumanStats.coins_earned_early_completion.ToString());
	m_CoinsOpponentHit.text = string.Format("{0}",GameManager.Instance.m_HumanStats.coins_earned_opponents_hit.ToString());
	m_CoinsHitsByOpponent.text = string.Format("{0}",GameManager.Instance.m_HumanStats.coins_earned_hit_by_opponents.ToString());
	m_CoinsDeaths.text = string.Format("{0}",GameManager.Instance.m_HumanStats.coins_earned_deaths.ToString());
}

/// <summary>
/// Clears both delays and callbacks before playing the tweens in reverse, so the reverse starts at
/// once and does not call this method again.
/// </summary>
private void AnimationFinished()
{
	m_TimeTaken.GetComponent<TweenScale>().delay = 0;
	m_TotalCoinsLabel.GetComponent<TweenScale>().delay = 0;

	m_TimeTaken.GetComponent<TweenScale>().callWhenFinished = string.Empty;
	m_TotalCoinsLabel.GetComponent<TweenScale>().callWhenFinished = string.Empty;
	
	m_TimeTaken.GetComponent<TweenScale>().Play(false);
	m_TotalCoinsLabel.GetComponent<TweenScale>().Play(false);

}

/// <summary>
/// Callback from SocialManager.GetFriendsInLevel. A null or empty list shows the no-friends label;
/// otherwise friends fill the rows in order, and rows left over are hidden.
/// </summary>
private void PopulateFriendsList(List<FacebookFriend> facebookFriends)
{
	m_Loader.gameObject.SetActive(false);
	if(facebookFriends == null || facebookFriends.Count < 1)
	{
		m_FriendsGrid.SetActive(false);
		m_NoFriendsLabel.gameObject.SetActive(true);
		return;
	}
	m_NoFriendsLabel.gameObject.SetActive(false);
	m_FriendsGrid.SetActive(true);
	
	int x = 0;
	
	foreach(FriendListItem friend in m_FriendsList)
	{
		if(x < facebookFriends.Count)
		{
			FacebookFriend f = facebookFriends[x];
			friend.gameObject.SetActive(true);
			friend.m_Time.GetComponent<UILabel>().text = string.Format("{0}",System.Math.Round(f.BestTime,2));
			friend.ShowStars(f.ChallengesCompleted);
			friend.m_ProfilePic.GetComponent<ImageDownloader>().ShowImageFromURL(f.ImageURL);	
			x++;	
		}
		else
		{
			friend.gameObject.SetActive(false);
		}
	} 
}

/// <summary>
/// When logged in, the share dialog opens at once. Otherwise FacebookOnLogin opens it after a
/// successful login. The tap is logged either way.
/// </summary>
private void OnFacebookShareButtonClicked(GameObject go)
{
	if(GameManager.Instance.Facebook.IsLoggedIn)
	{
		GameManager.Instance.Facebook.ShowShareDialog();
	}
	else
	{
		GameManager.Instance.Facebook.Login(FacebookOnLogin);
	}
	GameEvents.LogEvent("Fb-Share-Tap");
    
    GAEvents.LogEvent(GAEvents.GAEventType.Social, "Fb-Share-Tap");
	
}

private void OnEmailShareButtonClicked(GameObject go)
{
	Util.Log("NOTE: Email only works on device");
	Etcetera.SendShareRequest(false);
	GameEvents.LogEvent("Email-Share-Tap");
    GAEvents.LogEvent(GAEvents.GAEventType.Navigation, "Email-Share-Tap");
}

/// <summary>
/// AlreadyExists counts as a success. Statuses other than Success, AlreadyExists and Failed log
/// nothing.
/// </summary>
private void FacebookOnLogin(FacebookAuthStatus status,IDictionary<string,object> profile)
{
	if(status == FacebookAuthStatus.Success || status == FacebookAuthStatus.AlreadyExists)
	{
		GameManager.Instance.Facebook.ShowShareDialog();
		Dictionary<string,string> accountSetUpEventParam = new Dictionary<string, string>();
		accountSetUpEventParam.Add("VIA","GameOver");
		GameEvents.LogEvent("FBLogin-Connect",accountSetUpEventParam);
        
        GAEvents.LogEvent(GAEvents.GAEventType.Social, "FBLogin-Connect", accountSetUpEventParam);
	}
	else if(status == FacebookAuthStatus.Failed)
	{
		Dictionary<string,string> accountSetUpEventParam = new Dictionary<string, string>();
		accountSetUpEventParam.Add("VIA","GameOver");
		GameEvents.LogEvent("FBLogin-Cancel",accountSetUpEventParam);
        
        GAEvents.LogEvent(GAEvents.GAEventType.Social, "FBLogin-Cancel", accountSetUpEventParam);
	} 
}


}

/// <summary>
/// Shows one random message at Start, then a new one every m_MessageChangeInterval seconds.
/// </summary>
public class MessageDisplay : MonoBehaviour{
	
	
	public float m_MessageChangeInterval;
	public string[] m_sMesseges;
	public UILabel m_MessageLabel;
	
	void Start () {
		ChangeMessage();
		InvokeRepeating("ChangeMessage",m_MessageChangeInterval,m_MessageChangeInterval);
	}
	
	void ChangeMessage()
	{
		// A new generator is seeded with the current millisecond (0 to 999) on each call, and the
		// same message can come up twice in a row.
		System.Random rnd = new System.Random(System.DateTime.Now.Millisecond);
		int rndNum = rnd.Next(0,m_sMesseges.Length);
		
		m_MessageLabel.text = m_sMesseges[rndNum];
	}
}
