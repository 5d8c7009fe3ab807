/*
 * Runs the in-race HUD. It counts the race in with a 2, 1, Go sprite sequence, then shows the
 * running timer, the held power icon, the player rank, console messages and challenge notices, and
 * it handles pause and exit. Awake makes this the shared Instance and subscribes to Messenger
 * events. Start wires up the buttons and, in single-player, starts the countdown either directly
 * or after a one-time power intro. StartCountDown only raises a flag; Update then waits out
 * m_fStartGameInterval and calls StartGame, which calls itself again through the tween's finish
 * callback until the Go step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HUDManager : MonoBehaviour 
{	
	public static HUDManager Instance;	//This will make it easier for other classes to reference the hudmanager
	
	public	UILabel 	m_TimerUi;
	public  UILabel 	m_PlayerRank;
	public  PopUp  		m_PopUpWindow;
	
	private Camera 		m_GUICamera;
	
	[HideInInspector]
	public int 			m_iDistanceTravelled;
	[HideInInspector]
	public int 			m_iTimeTaken;
	
	public	GameObject  m_Player;
	public 	GameObject 	m_CounterSprite;
	public 	UILabel 	m_WaitingText;
	public 	GameObject 	m_PauseMenu;
	public List<UIChallengeItem>	m_ChallengesList;
	public 	GameObject 	m_PauseButton;
	public GameObject 	m_HomeButton;
	public GameObject 	m_ResumeButton;
	public GameObject 	m_SpeedPower;
	public GameObject 	m_EggPower;
	public GameObject 	m_ShieldPower;
	public GameObject 	m_PortalPower;
	public GameObject 	m_IcePower;
	public GameObject   m_TrapPower;
	public GameObject 	m_LoadingText;
	public UIPlayTween 	m_JumpButton;
	public UILabel 		m_ConsoleWindow;
	public ChallengeNotificationScript	m_ChallengeNotifier;
	
	private	float 		m_fStartTime;
	private	int 		m_iRestSeconds;
	private int 		m_iRoundedRestSeconds;
	private int 		m_iDisplaySeconds;
	private int 		m_iDisplayMinutes;
	
	private string 		m_sCurrentTimeString = "00:00";
	
	private bool 		m_bStartCountDown;
	private int 		countDownSeconds;
	
	public float 		m_fPreviousTimeScale;
	public float 		m_fStartGameInterval;
	/// <summary>
	/// Set by StartCountDown and cleared by Update on the frame it first calls StartGame, so each
	/// raise of the flag launches the countdown once.
	/// </summary>
	private bool 		m_bCountDownStarted;
	
	/// <summary>
	/// Countdown step that StartGame shows next. OnEnable sets it to 2 and each StartGame call
	/// lowers it by one, so the calls show 2, 1, then Go. A fourth call finds -1, matches no case
	/// and only replays the tween on the current sprite.
	/// </summary>
	int 				m_iCount;
	
	/// <summary>
	/// True from the Go step until StopGameTimer. While it is set, Update copies the game timer
	/// string into m_TimerUi every frame, and challenge notifications are allowed.
	/// </summary>
	private bool		m_bUpdateTimer;
	
	public GameObject  	m_GameUI;
	public AudioClip  	m_CountDownBeep;
	public AudioClip  	m_GunShot;
	/// <summary>
	/// Update blanks the console once more than this many seconds have passed since
	/// m_fConsoleSaveTime, which Start and UpdateConsoleWindow refresh.
	/// </summary>
	public float 		m_fConsoleWindowDisplayTime;
	private float		m_fConsoleSaveTime;
	private int   		m_iLoadingCount;
	
	/// <summary>
	/// PowerChanged stores the type here so PowerAnimationDone knows which icon to switch to its
	/// button sprite.
	/// </summary>
	private PowerUpType	m_CurrentPowerType;
	/// <summary>
	/// Set when the power intro popup opens, so StartGameCounter waits 0.5 seconds instead of 2
	/// before raising the countdown flag.
	/// </summary>
	private bool        m_bDontWaitOnStart;
	public  GameObject 	m_JumpTutorial;
	public  GameObject 	m_PowerTutorial;
	private void Awake()
	{
		Instance = this;	//make it easier for other classes to get a reference to this classes script
		
		// Subscribing in Awake rather than Start means messages sent before Start, such as a
		// player spawn, still reach this object.
		Messenger.AddListener<GameObject>( "PlayerSpawnComplete", PlayerSpawnComplete );
		Messenger.AddListener<string>( "UpdateConsoleWindow" , UpdateConsoleWindow );
		Messenger.AddListener<ChallengeInfo>( "ChallengeCompleted" , ShowNotification );
		
		m_GUICamera	=	NGUITools.FindCameraForLayer( LayerMask.NameToLayer( "HUD" ) );
	}
	
	void Start()
	{
		m_fConsoleSaveTime = Time.time;
		
		UIEventListener.Get( m_HomeButton ).onClick 	+= HomeButtonClicked;
		UIEventListener.Get( m_ResumeButton ).onClick 	+= ResumeButtonClicked;
		UIEventListener.Get( m_PauseButton ).onClick 	+= PauseButtonClicked;
		
		m_PauseButton.SetActive( false );	//disable pause button when game starts counting
		// The popup reports a cancel to this object by method name, so OnPopupCancel must keep
		// exactly that name.
		m_PopUpWindow.m_ListenerObject	=	gameObject;
		m_PopUpWindow.m_sCancelFunctionName	=	"OnPopupCancel";
		
		m_ChallengeNotifier.gameObject.SetActive( false );	//Disable challenge notification
		
		// Only single-player mode starts the countdown from here; other modes must call StartCountDown
		// themselves.
		if ( GameManager.Instance.m_GameMode == GameMode.SinglePlayer){
			
			// The flag is stored before the intro opens, so the intro appears once. Later runs go
			// straight to the delayed countdown and the level-1 hints.
			bool bHasShownPowerTutorial = LocalStorage.Instance.GetBool( "HasSeenInitialPowerTutorial" );
			if ( !bHasShownPowerTutorial ){
				//Start tutorial here
				LocalStorage.Instance.SetBool( "HasSeenInitialPowerTutorial" , true );
				ShowPowerIntro();
			}
			else{
				StartCoroutine( "StartGameCounter");
				ShowTutorial();
			}
		}
	}
	
	/// <summary>
	/// Sending the app to the background takes the same path as the pause button. Single-player
	/// opens the pause menu, and other modes raise the exit popup.
	/// </summary>
	void OnApplicationPause( bool pause ) {
		if ( pause ){
			PauseButtonClicked( gameObject );
		}
	}
	
	/// <summary>
	/// Cancelling the pending Invoke means an early call is not followed by a second, delayed call
	/// later.
	/// </summary>
	void DisableTutorial(){
		CancelInvoke( "DisableTutorial" );
		m_JumpTutorial.SetActive( false );
		m_PowerTutorial.SetActive( false );
	}
	
	/// <summary>
	/// Waits 2 seconds normally, or 0.5 seconds after the power intro, then only raises the
	/// countdown flag; Update shows the first digit later.
	/// </summary>
	IEnumerator StartGameCounter(){
		
		if ( !m_bDontWaitOnStart ){
			yield return new WaitForSeconds( 2f );
		}
		else{
			yield return new WaitForSeconds( 0.5f );
		}
			
		StartCountDown();
	}
	
	
	void OnEnable () 
	{
		// Each enable resets the countdown to 2 and restarts the clock that Update measures
		// m_fStartGameInterval from. For example, with an interval of 3 and StartCountDown called
		// 2 seconds after enable, the 2 appears about 1 second later; if it is called after 3
		// seconds, the 2 appears on the next frame.
		m_iCount 		=	2;
		m_fStartTime 	= 	Time.time;
		// This is the float overload of Loading, which only makes m_LoadingText visible.
		Messenger.AddListener<float>( "Loading", Loading );
	}
	
	void PlayerSpawnComplete( GameObject player )
	{
		
		m_Player = player;
	}
	
	/// <summary>
	/// For a real power, shows its icon and plays its slide-in tween forward. For None, hides each
	/// icon that is still active, stops its scale tween and resets its position tween, so the next
	/// power animates from the start.
	/// </summary>
	public void PowerChanged( PowerUpType type ) {
		
		m_CurrentPowerType	= type;
		if (type == PowerUpType.SuperRun)
		{
			m_SpeedPower.SetActive( true );
			m_SpeedPower.GetComponent<UISprite>().spriteName	= "Speed";
			m_SpeedPower.GetComponent<UISprite>().MakePixelPerfect();
			TweenPosition tween		= m_SpeedPower.GetComponent<TweenPosition>();
			tween.Play( true );
		}
		else if (type == PowerUpType.Egg )
		{
			m_EggPower.SetActive( true );
			m_EggPower.GetComponent<UISprite>().spriteName	= "Egg";
			m_EggPower.GetComponent<UISprite>().MakePixelPerfect();
			m_EggPower.GetComponent<TweenPosition>().Play( true );
		}
		else if (type == PowerUpType.PortalGun )
		{
			m_PortalPower.SetActive( true );
			m_PortalPower.GetComponent<UISprite>().spriteName	= "Portal";
			m_PortalPower.GetComponent<UISprite>().MakePixelPerfect();
			m_PortalPower.GetComponent<TweenPosition>().Play( true );
		}
		else if (type == PowerUpType.Shield )
		{
			m_ShieldPower.SetActive( true );
			m_ShieldPower.GetComponent<UISprite>().spriteName	= "Shield";
			m_ShieldPower.GetComponent<UISprite>().MakePixelPerfect();
			m_ShieldPower.GetComponent<TweenPosition>().Play( true );
		}
		else if( type == PowerUpType.TimeFreeze )
		{
			m_IcePower.SetActive( true );
			m_IcePower.GetComponent<UISprite>().spriteName	= "Time";
			m_IcePower.GetComponent<UISprite>().MakePixelPerfect();
			m_IcePower.GetComponent<TweenPosition>().Play( true );
		}
		else if( type == PowerUpType.Trap )
		{
			m_TrapPower.SetActive( true );
			m_TrapPower.GetComponent<UISprite>().spriteName	= "Punch";
			m_TrapPower.GetComponent<UISprite>().MakePixelPerfect();
			m_TrapPower.GetComponent<TweenPosition>().Play( true );
		}
		else if( type == PowerUpType.None ) {
			if ( m_SpeedPower.activeInHierarchy ){
				m_SpeedPower.SetActive( false );
				m_SpeedPower.GetComponent<TweenScale>().enabled = false;
				m_SpeedPower.GetComponent<TweenPosition>().ResetToBeginning();
			}
			 
			if( m_EggPower.activeInHierarchy ){
				m_EggPower.SetActive( false );
				m_EggPower.GetComponent<TweenScale>().enabled 	= false;
				m_EggPower.GetComponent<TweenPosition>().ResetToBeginning();
			}
			if ( m_PortalPower.activeInHierarchy ){
				m_PortalPower.SetActive( false );
				m_PortalPower.GetComponent<TweenScale>().enabled = false;
				m_PortalPower.GetComponent<TweenPosition>().ResetToBeginning();
			}
			if ( m_ShieldPower.activeInHierarchy ){
				m_ShieldPower.SetActive( false );
				m_ShieldPower.GetComponent<TweenScale>().enabled = false;
				m_ShieldPower.GetComponent<TweenPosition>().ResetToBeginning();
			}
			if( m_IcePower.activeInHierarchy ){
				m_IcePower.SetActive( false );
				
				m_IcePower.GetComponent<TweenScale>().enabled = false;
				m_IcePower.GetComponent<TweenPosition>().ResetToBeginning();
			}
			if( m_TrapPower.activeInHierarchy ){
				m_TrapPower.SetActive( false );
				
				m_TrapPower.GetComponent<TweenScale>().enabled = false;
				m_TrapPower.GetComponent<TweenPosition>().ResetToBeginning();
			}
		}
	}
	
	/// <summary>
	/// Swaps the current power's icon to its button sprite and starts its scale tween. For None, or
	/// any type not listed, nothing changes.
	/// </summary>
	void PowerAnimationDone() {
		
		if ( m_CurrentPowerType == PowerUpType.SuperRun )
		{
			m_SpeedPower.GetComponent<UISprite>().spriteName	= "Speed_Button";
			m_SpeedPower.GetComponent<UISprite>().MakePixelPerfect();
			m_SpeedPower.GetComponent<TweenScale>().enabled = true;
			
		}
		else if ( m_CurrentPowerType == PowerUpType.Egg )
		{
			m_EggPower.GetComponent<UISprite>().spriteName	= "Egg_Button";
			m_EggPower.GetComponent<UISprite>().MakePixelPerfect();
			m_EggPower.GetComponent<TweenScale>().enabled = true;
		}
		else if ( m_CurrentPowerType == PowerUpType.PortalGun )
		{
			m_PortalPower.GetComponent<UISprite>().spriteName	= "Portal_Button";
			m_PortalPower.GetComponent<UISprite>().MakePixelPerfect();
			m_PortalPower.GetComponent<TweenScale>().enabled = true;
		}
		else if ( m_CurrentPowerType == PowerUpType.Shield )
		{
			m_ShieldPower.GetComponent<UISprite>().spriteName	= "Shield_Button";
			m_ShieldPower.GetComponent<UISprite>().MakePixelPerfect();
			m_ShieldPower.GetComponent<TweenScale>().enabled = true;
		}
		else if( m_CurrentPowerType == PowerUpType.TimeFreeze )
		{
			m_IcePower.GetComponent<UISprite>().spriteName	= "Time_Button";
			m_IcePower.GetComponent<UISprite>().MakePixelPerfect();
			m_IcePower.GetComponent<TweenScale>().enabled = true;
		}
		else if( m_CurrentPowerType == PowerUpType.Trap )
		{
			m_TrapPower.GetComponent<UISprite>().spriteName	= "Punch_Button";
			m_TrapPower.GetComponent<UISprite>().MakePixelPerfect();
			m_TrapPower.GetComponent<TweenScale>().enabled = true;
		}
	}
	
	
	void Update() 
	{
		if ( m_bCountDownStarted && Time.time - m_fStartTime > m_fStartGameInterval ){
			
			m_bCountDownStarted = false;	//Prevent repeat calls
			// In multiplayer the minimap is filled before the first count step appears.
			if ( GameManager.Instance.m_GameMode == GameMode.Multiplayer ) {
				
				Minimap.instance.PopulateMinimap( gameObject );
			}
			StartGame();
		}
		
		// Once the display time has passed, this writes a single space every frame until
		// UpdateConsoleWindow refreshes the save time.
		if ( Time.time - m_fConsoleSaveTime > m_fConsoleWindowDisplayTime ){
			m_ConsoleWindow.text = " ";
		}
		
		if ( m_bUpdateTimer ) {
			
			m_TimerUi.text = GameTimer.instance.GetCurrentTimeString();
		}
	}
	
	
	/// <summary>
	/// Runs one countdown step per call, chosen by m_iCount. Steps 2 and 1 set callWhenFinished to
	/// StartGame, with this object as eventReceiver, so the end of the tween runs the next step. Go
	/// clears the callback, enables the pause button, broadcasts StartRace and StartTimer,
	/// schedules music 0.5 seconds later and turns on timer updates.
	/// </summary>
	public void StartGame()
	{
		m_CounterSprite.SetActive( true );
		UISprite unitySprite	= m_CounterSprite.GetComponent<UISprite>();
		TweenScale tweenScale = m_CounterSprite.GetComponent<TweenScale>();
		tweenScale.eventReceiver = gameObject;
		// Resetting the tween here lets the same tween run again for every step.
		tweenScale.ResetToBeginning();
		switch( m_iCount )
		{
			case 2:
				unitySprite.spriteName = m_iCount.ToString();
				tweenScale.callWhenFinished = "StartGame";
				CameraControl.instance.PlaySoundEffect( m_CountDownBeep );
				break;
			case 1:
				unitySprite.spriteName = m_iCount.ToString();
				tweenScale.callWhenFinished = "StartGame";
				CameraControl.instance.PlaySoundEffect( m_CountDownBeep );
				break;
			case 0:
				unitySprite.spriteName = "Go";
				tweenScale.callWhenFinished = string.Empty;
				m_PauseButton.SetActive( true );	//enable pause button when game starts
				CameraControl.instance.PlaySoundEffect( m_GunShot );
				Messenger.Broadcast<GameObject>( "StartRace", gameObject  );
				Messenger.Broadcast<GameObject>( "StartTimer", gameObject );
				Invoke( "StartBgMusic", 0.5f );
				m_bUpdateTimer	=	true;
				CancelInvoke( "StartGame" );
				break;
		}
		
		// The scale tween starts from the sprite's pixel-perfect size, so the digits and Go each
		// animate from their own dimensions.
		unitySprite.MakePixelPerfect();
		tweenScale.from = new Vector3( unitySprite.transform.localScale.x,
										unitySprite.transform.localScale.y,
										unitySprite.transform.localScale.z );
		
		tweenScale.Play(true);
		m_iCount--;
	}

	
	void StartBgMusic () {
		
		CameraControl.instance.StartBgMusic();
	}
	
	void UpdateCount() {
		
		m_CounterSprite.SetActive( false );
	}
	
	/// <summary>
	/// Only single-player mode is handled here; the pause button in other modes goes through the exit popup
	/// instead.
	/// </summary>
	void	HomeButtonClicked( GameObject go ) {
		// The time scale is restored before leaving because pausing set it to 0. Players who have
		// played the tutorial race go to zone selection; the rest go to the main menu.
		if ( GameManager.Instance.m_GameMode == GameMode.SinglePlayer ) {
			GameManager.Instance.m_LobbyPlayers.Clear();
			Time.timeScale			= 	GameManager.m_fDefaultTimeScale;
			m_PauseMenu.SetActive( false );
			GameManager.Instance.ChangeGameState( GameState.Menu );
            bool isTutorialPlayed = LocalStorage.Instance.GetBool("is_tutorial_race_played");
            if (isTutorialPlayed)
            {
                SceneManager.PopSceneTo("ZoneSelectionScene", true);
            }
            else
            {
                SceneManager.PopSceneTo( "MainMenu", true);
            }
		}
	}
	
	/// <summary>
	/// In single-player, undoes the pause time scale and reloads the current level number; other
	/// modes ignore it.
	/// </summary>
	void	ReplayButtonClicked( GameObject go )  {
		if ( GameManager.Instance.m_GameMode == GameMode.SinglePlayer ) {

			Time.timeScale			= 	GameManager.m_fDefaultTimeScale;
			m_PauseMenu.SetActive( false );
			GameManager.Instance.ChangeGameState( GameState.GamePlay );
			GameManager.Instance.ChangeLevel( GameManager.Instance.m_CurrentGamePlayLevelNumber );
		}
	}
	
	void 	ResumeButtonClicked( GameObject go ) {
		Time.timeScale			= 	GameManager.m_fDefaultTimeScale;
		m_PauseMenu.SetActive( false );
		// Calls Play on each AudioSource in the scene, the counterpart of the Pause calls made by
		// the pause path.
		PauseAllSounds( false );
		GameManager.Instance.ResumeGame();
	}
	
	void PauseAllSounds( bool pause )
	{
		// Acts on the AudioSources FindObjectsOfType returns at the moment of the call.
		AudioSource[] audioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		foreach (AudioSource au in audioSources) {
			if ( pause ) {
				au.Pause();
			}
			else{
				au.Play();
			}
		}
	}
	
	public void 	PauseButtonClicked( GameObject go ) {
		
		if ( GameManager.Instance.m_GameMode == GameMode.SinglePlayer ) {
			// Pausing applies only in the GamePlay state; in any other state a single-player press
			// does nothing.
			if ( GameManager.Instance.m_GameState == GameState.GamePlay ){
				Time.timeScale 						= 	0.0f;
				GameManager.Instance.PauseGame();
				PopulateChallengesForLevel( GameManager.Instance.m_CurrentLevel );
				m_PauseMenu.SetActive( true );
				PauseAllSounds( true );
			}
		}
		else {
			// On OK the popup calls OnExitRaceConfirm. The time scale is not changed here, so the
			// race keeps running behind the popup.
			m_PopUpWindow.m_sOkFunctionName	=	"OnExitRaceConfirm";
			m_PopUpWindow.Show( "Are you sure you want to exit the game?" , PopUpType.StandardPopup, null );
		}
	}
	
	/// <summary>
	/// Clears and hides every slot, then fills the non-null slots in order with the level's
	/// challenges. For slots [A, null, B] and three challenges, the first goes to A and the second
	/// to B. The third is dropped because the index reaches 3.
	/// </summary>
	public void	PopulateChallengesForLevel( LevelInfo levelInfo ){
	
		if ( levelInfo == null || m_ChallengesList == null ){
			return;
		}
		
		//clear empty texts
		foreach( UIChallengeItem challenge in m_ChallengesList ){
			
			if ( null != challenge ){
				challenge.m_ChallengeText.text = string.Empty;
				challenge.gameObject.active 	= false;
			}
		}
		
		int index = 0;
		if ( levelInfo.Challenges != null && 0 < m_ChallengesList.Count ){
			
			foreach ( ChallengeInfo info in levelInfo.Challenges ) {
				
				while ( index < m_ChallengesList.Count && null == m_ChallengesList[ index ] ){
					index++;
				}
				if ( index >= m_ChallengesList.Count ){
					break;
				}
				
				UIChallengeItem textItem	= m_ChallengesList[ index ];
				if ( null != textItem ){
					textItem.m_ChallengeText.text	=	info.Description;
					// Completed challenges get the tick sprite; the rest get the quest sprite.
					textItem.m_TickMark.spriteName	=	info.IsCompleted ? "popup_correct" : "popup_quest";
					textItem.gameObject.active 		= 	true;
					index++;	//increment index only for existing text boxes, as some of them may be null
				}
			}
		}
		
	}
	
	/// <summary>
	/// Plays the jump button tween, then plays it again 0.2 seconds later through
	/// JumpButtonReverse.
	/// </summary>
	public void JumpButtonClicked() {
		m_JumpButton.Play( true );
		Invoke ( "JumpButtonReverse", 0.2f );
	}
	
	void JumpButtonReverse () {
		
		m_JumpButton.Play( true );
	}
	
	void DestroyTapToStart( GameObject go )
	{
		if ( m_PauseButton != null ) {
			m_PauseButton.collider.enabled = true;
		}
		
		Destroy( m_CounterSprite );
		m_bStartCountDown 				= true;
	}
	
	public void StartTimer() {
		m_bStartCountDown	=	true;
	}
	
	/// <summary>
	/// Freezes the displayed time. Update stops overwriting the label, and the label shows the
	/// player's snapshot string instead.
	/// </summary>
	public void StopGameTimer() {
		
		m_bUpdateTimer	=	false;	//stop updating timer once user has finished the race and is being displayed the podium screen
		GameTimer.instance.TakePlayeTimeSnapShot();
		m_TimerUi.text	=	GameTimer.instance.GetPlayerTimeString();
	}
	
	public void DisablePauseButton() {
		
		m_PauseButton.collider.enabled = false;
	}
	
	/// <summary>
	/// Only ranks 1 to 4 have text; any other value, including 0, clears the label.
	/// </summary>
	public void UpdatePlayerRank( int playerRank ) {
		
		string rankString = string.Empty;
		switch( playerRank )
		{
			case 1: rankString = "1st";
					break;
			case 2: rankString = "2nd";
					break;
			case 3: rankString = "3rd";
					break;
			case 4: rankString = "4th";
					break;
		}
		m_PlayerRank.text = rankString;
	}
	
	void Loading( float progress ) {
		
		if ( null == m_LoadingText ) {
			
			return;
		}
		
		if ( !m_LoadingText.gameObject.activeInHierarchy ) {
			
			m_LoadingText.gameObject.SetActive( true );
		}
	}
	
	public void ActivatePodiumUI() {
		
		m_GameUI.SetActive( false );
	}
	
	public void UpdateConsoleWindow( string messege ){
		m_ConsoleWindow.text = messege;
		m_fConsoleSaveTime = Time.time;
	}
	
	/// <summary>
	/// Notices appear only in single-player while m_bUpdateTimer is set, that is, between the Go
	/// step and StopGameTimer.
	/// </summary>
	void ShowNotification( ChallengeInfo challengeInfo ){
		
		if ( GameManager.Instance.m_GameMode == GameMode.SinglePlayer ) {
			if ( true == m_bUpdateTimer ) {
				m_ChallengeNotifier.gameObject.SetActive( true );
				m_ChallengeNotifier.ShowChallenge( challengeInfo );
			}
		}
	}

	public void StartCountDown()
	{
		m_bCountDownStarted = true;
	}
	
	/// <summary>
	/// Both recognised messages return to multiplayer game creation. Any other message only lifts a
	/// time scale of 0 back to 1.
	/// </summary>
	void OnOkClicked ( string message ) {
		
		if ( 0 == Time.timeScale ) {
			
			Time.timeScale				= 1;
		}
		
		if ( "Disconnected from Server!" == message ) {
			GameManager.Instance.ChangeGameState( GameState.Menu );
			SceneManager.PopSceneTo( "MultiplayerGameCreation", true);
		}
		
		if ( "Are you sure you want to exit the game?" == message ) {
			
			GameManager.Instance.ChangeGameState( GameState.Menu );
			SceneManager.PopSceneTo( "MultiplayerGameCreation", true);	
		}
	}
	
	void OnDisconnectedFromServerTap () {
		
		if ( 0 == Time.timeScale ) {
			
			Time.timeScale				= 1;
		}
		
		GameManager.Instance.ChangeGameState( GameState.Menu );
		SceneManager.PopSceneTo( "MultiplayerGameCreation", true);
	}
	
	void OnExitRaceConfirm () {
		
		if ( 0 == Time.timeScale ) {
			
			Time.timeScale				= 1;
		}
		
		GameManager.Instance.ChangeGameState( GameState.Menu );
		SceneManager.PopSceneTo( "MultiplayerGameCreation", true);	
	}
	
	void OnPopupCancel () {
		
		m_PopUpWindow.Close();
	}

	/// <summary>
	/// Shows the parent of m_WaitingText and animates its dots every 0.5 seconds until StopLoading
	/// cancels the repeat.
	/// </summary>
	public void StartLoading () {
		
		m_WaitingText.transform.parent.gameObject.SetActive( true );
		InvokeRepeating( "Loading", 0.5f, 0.5f );
	}
	
	public void StopLoading () {
		
		m_WaitingText.transform.parent.gameObject.SetActive( false );
		CancelInvoke( "Loading" );
	}
	
	void Loading () {
		
		// The count is raised before it wraps, so from the initial 0 the text shows one, two and
		// three dots, then none, repeating every four calls.
		m_iLoadingCount ++;
		m_iLoadingCount %= 4;
		
		if ( 0 == m_iLoadingCount ) {
			
			m_WaitingText.text = "Waiting for other players";
		}
		if ( 1 == m_iLoadingCount ) {
			
			m_WaitingText.text = "Waiting for other players.";
		}
		if ( 2 == m_iLoadingCount ) {
			
			m_WaitingText.text = "Waiting for other players..";
		}
		if ( 3 == m_iLoadingCount ) {
			
			m_WaitingText.text = "Waiting for other players...";
		}
	}
	
	/// <summary>
	/// Places the intro popup under this HUD's parent and points its m_Target at this object. Start
	/// does not begin the countdown on this path; PowerIntroOnClose begins it, 0.5 seconds after it
	/// is called.
	/// </summary>
	void ShowPowerIntro () {
		
		GameObject 	popupPrefab 		= 	Resources.Load("Prefabs/PowerIntroPopup") as GameObject;
		GameObject 	popup 				=	Instantiate( popupPrefab, Vector3.one, Quaternion.identity) as GameObject;
		popup.transform.parent 			= 	gameObject.transform.parent;
		popup.transform.localPosition	= 	new Vector3(0,0,-154);
		popup.transform.localScale		=	Vector3.one;
		popup.GetComponent<PowerIntroPopup>().m_Target = gameObject;
		m_bDontWaitOnStart	=	true;
	}
	
	void PowerIntroOnClose () {
		
		StartCoroutine( "StartGameCounter");
		ShowTutorial();
	}
	
	void ShowTutorial() {
		
		// The hints show only on single-player level 1 and hide after 10 seconds.
		if ( ( GameManager.Instance.m_GameMode == GameMode.SinglePlayer ) && (1 == GameManager.Instance.m_CurrentLevel.LevelNumber ) ){
			Invoke( "DisableTutorial", 10f );
			m_JumpTutorial.SetActive( true );
			m_PowerTutorial.SetActive( true );
		}
	}
}
