// The first scenes of the game: the boot scene ("Boot": the managers GameInitializer creates, and the splash),
// the main menu ("MainMenu", with the first-run tutorial prefab), the loading screen ("Loading") and the zone map
// ("ZoneSelectionScene", with its HUD, energy, world-lock and race-locked popups and the gift, offer, rate-us and
// power-intro prefabs).
using System;
using System.Collections.Generic;
using UnityEngine;
using static Widgets;

public static class MenuScenes
{
	// The GameManager's inspector values, in the world units of the race course (speeds and jump heights in the
	// hundreds, see the AIAttributes data).
	const float AppVersion = 1.1f;
	const float Gravity = 1000f;
	const float RespawnTime = 1.5f;
	const float DistanceOnPlatform = 60f;
	const float GameFinishTimeThreshold = 10f;
	const float ObstacleFeedBackForce = 300f;
	const float EnemyFeedBackForce = 450f;

	static readonly string[] s_LoadingTips =
	{
		"Tip: jump over the gaps, or you lose time waiting to come back.",
		"Tip: a power box gives you an egg, a portal, a shield, a speed run, a time freeze or a punch box.",
		"Tip: a shield sends eggs and portals back where they came from.",
		"Tip: win trophies to open new worlds.",
		"Tip: every race costs one energy point; they come back over time.",
	};

	public static void Register()
	{
		Art.Register();
		Engine.RegisterScene("Boot", BuildBoot);
		Engine.RegisterScene("MainMenu", BuildMainMenu);
		Engine.RegisterScene("Loading", BuildLoading);
		Engine.RegisterScene("ZoneSelectionScene", BuildZoneSelectionScene);
		Engine.RegisterPrefab("Prefabs/TutorialPrefab", BuildTutorialPrefab);
		Engine.RegisterPrefab("Prefabs/OfferPopup", BuildOfferPopup);
		Engine.RegisterPrefab("Prefabs/RateUsPrefab", BuildRateUsPrefab);
		Engine.RegisterPrefab("Prefabs/PowerIntroPopup", BuildPowerIntroPopup);
	}

	// ---------------------------------------------------------------- shared pieces

	/// <summary>The scene's one MessengerHelper: its OnDisable drops the scene's Messenger listeners when the scene unloads.</summary>
	static void MessengerHelper()
	{
		Build.Obj("MessengerHelper", null, typeof(MessengerHelper));
	}

	/// <summary>The shared popup, hidden until the code shows it; its answers go to the listener.</summary>
	static PopUp Popup(Transform parent, GameObject listener)
	{
		PopUp popup = Widgets.Popup("Popup", parent, "Ok", "Cancel");
		popup.transform.localPosition = new Vector3(0f, 0f, -300f);
		popup.m_ListenerObject = listener;
		Hidden(popup.gameObject);
		return popup;
	}

	/// <summary>The sign-in button: its image, its message line and the collider IsEnabled switches.</summary>
	static FacebookLoginButton FacebookButton(string name, Transform parent)
	{
		FacebookLoginButton button = Build.Obj(name, parent, typeof(BoxCollider), typeof(FacebookLoginButton)).GetComponent<FacebookLoginButton>();
		button.GetComponent<BoxCollider>().size = new Vector3(300f, 80f, 1f);
		button.m_ButtonImage = Sprite(name + "Image", button.transform, "fb_login");
		button.m_Message = Label(name + "Message", button.transform, "");
		return button;
	}

	/// <summary>The loading background: the loading group (title and tip line), hidden by its own Start until shown.</summary>
	static BackgroundTextureScript LoadingBackground(Transform parent)
	{
		BackgroundTextureScript background = Build.Add<BackgroundTextureScript>("Background", parent);
		Build.Add<UITexture>("BackgroundTexture", background.transform);
		background.m_LoadingGroup = Build.Obj("LoadingGroup", background.transform);
		Label("LoadingTitle", background.m_LoadingGroup.transform, "Loading...");
		background.m_LoadingMessage = Label("LoadingTip", background.m_LoadingGroup.transform, "");
		background.m_MessageChangeInterval = 2f;
		background.m_sMesseges = (string[])s_LoadingTips.Clone();
		return background;
	}

	// ---------------------------------------------------------------- Boot: the managers and the splash

	static void BuildBoot()
	{
		Transform cam = UiCamera(typeof(AudioSource));
		// The background comes first, so its Start (which hides the loading group) runs before the splash shows it.
		BackgroundTextureScript background = LoadingBackground(cam);
		Build.Add<SplashScript>("Splash", cam).m_Background = background;
		Build.Fill(cam.parent.gameObject);

		// The manager prefabs; GameInitializer makes each one that does not exist yet. GameManager then loads the
		// main menu itself.
		GameInitializer initializer = Build.Add<GameInitializer>("GameInitializer", null);
		Build.SetField(initializer, "m_RateMeEventListenerPrefab", Engine.Asset(BuildRateMeListener));
		Build.SetField(initializer, "m_FlurrySessionManager", Engine.Asset(BuildFlurrySessionManager));
		Build.SetField(initializer, "m_GameManager", Engine.Asset(BuildGameManager));
		Build.SetField(initializer, "m_AiManagerPrefab", Engine.Prefab(RaceScenes.AIManagerPath));
	}

	static GameObject BuildRateMeListener()
	{
		GameObject go = new GameObject("RateMeListener");
		go.tag = "RateMeListener";
		return go;
	}

	static GameObject BuildFlurrySessionManager()
	{
		GameObject go = new GameObject("FlurrySessionManager");
		go.tag = "FlurrySessionManager";
		go.AddComponent<FlurrySessionManager>();
		Build.Fill(go);
		return go;
	}

	/// <summary>The GameManager prefab: the menu music on its AudioSource, the inspector values the game reads and the DFP ad handler.</summary>
	static GameObject BuildGameManager()
	{
		GameObject go = new GameObject("GameManager");
		AudioSource audio = go.AddComponent<AudioSource>();
		audio.clip = Resources.Load<AudioClip>("Audio/MenuMusic");
		audio.loop = true;
		GameManager manager = go.AddComponent<GameManager>();
		go.AddComponent<DFPAdHandler>();
		manager.m_fAppVersion = AppVersion;
		manager.m_fGravity = Gravity;
		manager.m_fRespawnTime = RespawnTime;
		manager.m_fDistanceOnPlatform = DistanceOnPlatform;
		manager.m_fGameFinishTimeThreshold = GameFinishTimeThreshold;
		manager.m_fObstacleFeedBackForce = ObstacleFeedBackForce;
		manager.m_fEnemyFeedBackForce = EnemyFeedBackForce;
		manager.m_fRetainSpeedInvokeInterval = 0.1f;
		manager.m_fRetainSpeedFactor = 0.1f;
		manager.m_DistanceDivideFactor = 100f;
		manager.m_PortalPointsMultiplyFactor = 5f;
		manager.m_iPortalDefendPoints = 20;
		manager.m_bRetainPower = false;
		manager.m_bPowerCollectionProbability = true;
		manager.m_IsAllAiMode = false;
		manager.m_CharacterSheets = Art.CharacterSheets();
		manager.m_PlayerTrailMaterials = new List<Material>();
		foreach (string family in Art.Families)
		{
			manager.m_PlayerTrailMaterials.Add(Resources.Load<Material>(family + "Trail"));
		}
		return go;
	}

	// ---------------------------------------------------------------- Loading

	static void BuildLoading()
	{
		Transform cam = UiCamera(typeof(AudioSource));
		BackgroundTextureScript background = LoadingBackground(cam);
		Build.Add<Loading>("Loading", cam).m_Background = background;
		Build.Fill(cam.parent.gameObject);
		MessengerHelper();
	}

	// ---------------------------------------------------------------- MainMenu

	static void BuildMainMenu()
	{
		Transform cam = UiCamera(typeof(AudioSource));
		MainMenu menu = Build.Add<MainMenu>("MainMenu", cam);
		Transform t = menu.transform;
		menu.m_Camera = cam.GetComponent<UICamera>();
		menu.m_fBaseWidth = 1280f;
		menu.m_fBaseHeight = 800f;

		menu.m_PlayButton = Button("PlayButton", t, "Play");
		menu.m_StoreButton = Button("StoreButton", t, "Store");
		menu.m_FriendsButton = Button("FriendsButton", t, "Friends");
		menu.m_SettingsButton = Button("SettingsButton", t, "Settings");
		menu.m_VersionNumber = Label("VersionLabel", t, "");
		menu.m_FacebookLoginLoader = Hidden(Sprite("FriendsLoader", t, "loader").gameObject);
		menu.m_Popup = Popup(t, menu.gameObject);
		menu.m_AccoutMigrationPopupPrefab = Engine.Asset(RaceMenuScenes.BuildMigrationPopup);

		// The settings panel: the player's name (a text field showing on the name label), music and sound
		// switches, reset, support e-mail, restore purchases, sign-in and Done.
		GameObject settings = Build.Obj("SettingsGroup", t);
		menu.m_SettingsGroup = settings;
		Transform s = settings.transform;
		Label("SettingsTitle", s, "Settings");
		UIInput nameInput = Build.Add<UIInput>("PlayerNameInput", s);
		nameInput.gameObject.AddComponent<BoxCollider>();
		menu.m_PlayerName = Label("PlayerName", nameInput.transform, "");
		nameInput.label = menu.m_PlayerName;
		Label("MusicCaption", s, "Music");
		menu.m_SoundButton = Button("SoundButton", s, "On");
		Label("SoundFxCaption", s, "Sound FX");
		menu.m_SoundFxButton = Button("SoundFxButton", s, "On");
		menu.m_ResetProgress = Button("ResetProgressButton", s, "Reset progress");
		menu.m_EmailButton = Button("EmailButton", s, "Support");
		menu.m_RestorePurchasesButton = Button("RestorePurchasesButton", s, "Restore purchases");
		menu.m_FacebookButton = FacebookButton("FacebookButton", s);
		menu.m_Loader = Sprite("SettingsLoader", s, "loader");
		menu.m_DoneButton = Button("DoneButton", s, "Done");
		settings.SetActive(false);

		Build.Fill(cam.parent.gameObject);
		MessengerHelper();
	}

	/// <summary>
	/// The first-run tutorial: panel 0 invites to the first race, panel 1 offers the sign-in (or later), panel 2
	/// asks for the player's name. Leaving panel 1 slides it out; when the slide ends the tutorial shows the step
	/// it has reached (the name panel, which slides in).
	/// </summary>
	static GameObject BuildTutorialPrefab()
	{
		GameObject root = new GameObject("TutorialPrefab");
		FirstTimeTutorialScript tutorial = root.AddComponent<FirstTimeTutorialScript>();
		Transform t = root.transform;
		Vector3 offscreenLeft = new Vector3(-1500f, 0f, 0f);
		Vector3 offscreenRight = new Vector3(1500f, 0f, 0f);

		GameObject race = Build.Obj("TutorialRace", t);
		Sprite("TutorialRaceCharacter", race.transform, "Santa");
		Label("TutorialRaceMessage", race.transform, "Welcome, racer! Let's run your first race against three rivals.");
		tutorial.m_GoRaceButton = Button("GoRaceButton", race.transform, "Go race!");

		GameObject signIn = Build.Obj("TutorialFacebook", t);
		tutorial.m_Tutorial0Character = Sprite("FacebookCharacter", signIn.transform, "Santa").gameObject;
		tutorial.m_Tutorial0Character.transform.localPosition = new Vector3(-400f, 0f, 0f);
		Tween<TweenPosition>(tutorial.m_Tutorial0Character, 0.5f).to = tutorial.m_Tutorial0Character.transform.localPosition + offscreenLeft;
		tutorial.m_Tutorial0MessageBox = Label("FacebookMessageBox", signIn.transform, "Connect to race your friends and keep your progress safe.").gameObject;
		TweenPosition slideOut = Tween<TweenPosition>(tutorial.m_Tutorial0MessageBox, 0.5f);
		slideOut.to = offscreenLeft;
		slideOut.eventReceiver = root;
		slideOut.callWhenFinished = "ShowInitialTutorials";
		tutorial.m_FacebookLoginButton = Button("FacebookLoginButton", signIn.transform, "Connect");
		tutorial.m_SkipFacebookButton = Button("SkipFacebookButton", signIn.transform, "Later");

		GameObject naming = Build.Obj("TutorialName", t);
		tutorial.m_Tutorial1Character = Sprite("NameCharacter", naming.transform, "Santa").gameObject;
		tutorial.m_Tutorial1Character.transform.localPosition = new Vector3(-400f, 0f, 0f);
		TweenPosition characterIn = tutorial.m_Tutorial1Character.AddComponent<TweenPosition>();
		characterIn.duration = 0.5f;
		characterIn.from = tutorial.m_Tutorial1Character.transform.localPosition + offscreenRight;
		characterIn.to = tutorial.m_Tutorial1Character.transform.localPosition;
		tutorial.m_Tutorial1MessageBox = Label("NameMessageBox", naming.transform, "What should we call you?").gameObject;
		TweenPosition messageIn = tutorial.m_Tutorial1MessageBox.AddComponent<TweenPosition>();
		messageIn.duration = 0.5f;
		messageIn.from = offscreenRight;
		messageIn.to = Vector3.zero;
		tutorial.m_PlayerNameInput = Build.Add<UIInput>("PlayerNameInput", naming.transform);
		tutorial.m_PlayerNameInput.gameObject.AddComponent<BoxCollider>();
		tutorial.m_PlayerNameInput.label = Label("PlayerNameText", tutorial.m_PlayerNameInput.transform, "");
		tutorial.m_PlayerNameEnterButton = Button("PlayerNameEnterButton", naming.transform, "Go");

		tutorial.m_Tutorials = new List<GameObject> { race, signIn, naming };
		race.SetActive(false);
		signIn.SetActive(false);
		naming.SetActive(false);
		tutorial.m_Loader = Sprite("TutorialLoader", t, "loader");
		Build.Fill(root);
		return root;
	}

	// ---------------------------------------------------------------- ZoneSelectionScene: the map

	static void BuildZoneSelectionScene()
	{
		Transform cam = UiCamera(typeof(AudioSource));
		ZoneSelectionScene map = Build.Add<ZoneSelectionScene>("ZoneSelection", cam);
		Transform t = map.transform;

		// One page per zone, the size of the background; the grid lays the pages out side by side in a
		// scroll view, which the paging buttons and the stored zone index centre on.
		UITexture background = Build.Add<UITexture>("MapBackground", t);
		background.transform.localScale = new Vector3(Screen.width, Screen.height, 1f);
		map.m_BackgroundTexture = background.gameObject;
		map.m_ZonePanel = Build.Obj("ZonePanel", t);
		GameObject scroll = Build.Obj("MapScrollView", map.m_ZonePanel.transform, typeof(UIPanel), typeof(UIScrollView));
		scroll.GetComponent<UIPanel>().clipRange = new Vector4(0f, 0f, Screen.width, Screen.height);
		map.m_DragablePanel = scroll.GetComponent<UIScrollView>();
		map.m_MainGrid = Build.Obj("MainGrid", scroll.transform, typeof(UIGrid), typeof(UICenterOnChild));
		map.m_ZonesList = new List<GameObject>();
		foreach (ZoneInfo zone in ZoneManager.AllZones)
		{
			map.m_ZonesList.Add(Zone(zone, map.m_MainGrid.transform));
		}

		map.m_DotGrid = Build.Obj("DotGrid", t);
		map.m_RadioButtons = new List<UISprite>();
		for (int i = 1; i <= map.m_ZonesList.Count; i++)
		{
			map.m_RadioButtons.Add(Sprite("Radio" + i, map.m_DotGrid.transform, "Radio"));
		}
		map.m_BackButton = Button("BackButton", t, "Back");
		map.m_PrevButton = Button("PrevButton", t, "<");
		map.m_NextButton = Button("NextButton", t, ">");
		map.m_hud = Hud(t);
		map.m_EnergyButton = Build.Obj("EnergyButton", map.m_hud.transform, typeof(BoxCollider));
		map.m_NinJumpAdButton = Hidden(Build.Obj("NinJumpAdButton", t, typeof(BoxCollider), typeof(UISprite)));
		map.m_GetForFreeButton = Button("GetForFreeButton", t, "Get it free");
		map.m_OfferButton = Hidden(Button("OfferButton", t, "Free character!"));
		map.m_ChangeCharacterMessage = Hidden(Label("ChangeCharacterMessage", t, "Tap your character to pick another one!").gameObject);

		map.m_RaceLockedPopup = Hidden(Build.Obj("RaceLockedPopup", t));
		Label("RaceLockedMessage", map.m_RaceLockedPopup.transform, "Finish the level before this one to unlock this race.");
		map.m_RaceLockButton = Button("RaceLockButton", map.m_RaceLockedPopup.transform, "Ok");

		map.m_LowEnergyPopup = EnergyPopup(t, map.gameObject);
		map.m_WorldLockPopup = WorldLockPopup(t);
		map.m_FriendsGiftPopup = Engine.Asset(BuildGiftPopup);
		map.m_Popup = Popup(t, map.gameObject);
		map.m_AccoutMigrationPopupPrefab = Engine.Asset(RaceMenuScenes.BuildMigrationPopup);
		AdScenes.AddHouseAdPopup(t);

		Build.Fill(cam.parent.gameObject);
		MessengerHelper();
	}

	/// <summary>A zone page: a collider as large as the screen, its island art, and one checkpoint per level.</summary>
	static GameObject Zone(ZoneInfo zone, Transform grid)
	{
		GameObject go = Build.Obj(zone.Name, grid, typeof(BoxCollider));
		go.GetComponent<BoxCollider>().size = new Vector3(Screen.width, Screen.height, 1f);
		Build.Add<UITexture>(zone.Name + "Island", go.transform);
		float x = -300f;
		foreach (LevelInfo level in zone.Levels)
		{
			string name = "Level" + level.LevelNumber;
			LevelCheckPoint point = Build.Obj(name, go.transform, typeof(BoxCollider), typeof(LevelCheckPoint)).GetComponent<LevelCheckPoint>();
			point.transform.localPosition = new Vector3(x, 0f, -1f);
			point.GetComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
			point.m_iCheckPointSequenceId = level.Sequence;
			point.m_LevelIcon = Sprite(name + "Icon", point.transform, "map_lock_icon");
			point.m_LightBeam = Sprite(name + "Beam", point.transform, "map_beam");
			point.m_FlagAnimation = Sprite(name + "Flag", point.transform, "map_flag");
			point.m_BubbleWithProgress = Build.Obj(name + "Progress", point.transform, typeof(UISlider));
			x += 300f;
		}
		return go;
	}

	/// <summary>
	/// The top bar of the map and the store: coins, name and avatar (tap: the store), energy slots with their drop
	/// tweens, the store button (the store turns it into the map button).
	/// </summary>
	public static HudBarScript Hud(Transform parent)
	{
		HudBarScript hud = Build.Add<HudBarScript>("HudBar", parent);
		Transform t = hud.transform;
		UISprite background = Sprite("HudBackground", t, "hud_bg");
		background.width = 1280;
		background.height = 100;
		hud.m_BackgroundTexture = background.gameObject;
		hud.m_PlayerHud = Build.Obj("PlayerHud", t);
		hud.m_PlayerHudBG = Build.Obj("PlayerHudBG", hud.m_PlayerHud.transform, typeof(BoxCollider), typeof(UISprite));
		hud.m_PlayerAvatar = Sprite("HudAvatar", hud.m_PlayerHud.transform, "").gameObject;
		hud.m_PlayerName = Label("HudPlayerName", hud.m_PlayerHud.transform, "").gameObject;
		hud.m_CoindHud = Build.Obj("CoinsHud", t);
		Sprite("HudCoinIcon", hud.m_CoindHud.transform, "hud_coin");
		hud.m_CoinsCount = Label("HudCoins", hud.m_CoindHud.transform, "0");
		hud.m_AddButton = Build.Obj("HudStoreButton", t, typeof(BoxCollider), typeof(UIImageButton), typeof(UISprite));
		hud.m_AddButton.GetComponent<UISprite>().spriteName = "hud_store_icon";
		TweenScale pulse = Tween<TweenScale>(hud.m_AddButton, 0.6f);
		pulse.from = Vector3.one;
		pulse.to = new Vector3(1.2f, 1.2f, 1f);
		pulse.style = UITweener.Style.PingPong;
		hud.m_BackButton = Build.Obj("HudBackButton", t);

		EnergyBarScript energy = Build.Add<EnergyBarScript>("EnergyBar", t);
		energy.m_EnergyBarBG = Sprite("EnergyBarBG", energy.transform, "energy_bar_bg").gameObject;
		energy.m_EnergyPointsList = new List<GameObject>();
		for (int i = 1; i <= 8; i++)
		{
			GameObject slot = Sprite("Energy" + i, energy.transform, "energy_point").gameObject;
			slot.transform.localPosition = new Vector3(30f * i, 0f, 0f);
			TweenPosition drop = Tween<TweenPosition>(slot, 0.5f);
			drop.from = slot.transform.localPosition;
			drop.to = slot.transform.localPosition + new Vector3(0f, -60f, 0f);
			TweenAlpha fade = Tween<TweenAlpha>(slot, 0.5f);
			fade.from = 1f;
			fade.to = 0f;
			energy.m_EnergyPointsList.Add(slot);
		}
		hud.m_energyBar = energy;
		hud.m_HudWidgets = new List<GameObject> { hud.m_PlayerHud, hud.m_CoindHud, energy.gameObject };
		return hud;
	}

	/// <summary>The energy popup, hidden until opened (its OnEnable reads the reason the map stored); its messages go to the map.</summary>
	static EnergyPopupScript EnergyPopup(Transform parent, GameObject map)
	{
		EnergyPopupScript popup = Build.Add<EnergyPopupScript>("EnergyPopup", parent);
		Transform t = popup.transform;
		t.localPosition = new Vector3(0f, 0f, -100f);
		popup.m_Target = map;
		popup.m_Header = Label("EnergyHeader", t, "");
		popup.m_Description = Label("EnergyDescription", t, "");
		popup.m_Timeremaining = Label("EnergyTimeRemaining", t, "");
		popup.m_GemsCount = Label("EnergyGemsCount", t, "");
		popup.m_ProgressBar = Build.Obj("EnergyProgress", t, typeof(UISlider));
		popup.m_AskFriendButton = Button("AskFriendButton", t, "Ask friends");
		popup.m_RefillButton = Button("RefillButton", t, "Refill");
		popup.m_CloseButton = Button("EnergyCloseButton", t, "Close");
		Hidden(popup.gameObject);
		return popup;
	}

	/// <summary>The world-lock popup of a locked zone, hidden until a locked zone is tapped; tapping its shadow closes it.</summary>
	static WorldLockPopupScript WorldLockPopup(Transform parent)
	{
		WorldLockPopupScript popup = Build.Add<WorldLockPopupScript>("WorldLockPopup", parent);
		Transform t = popup.transform;
		t.localPosition = new Vector3(0f, 0f, -150f);
		popup.m_Shadow = Build.Obj("WorldLockShadow", t, typeof(BoxCollider), typeof(UISprite));
		Label("WorldLockTitle", t, "This world is locked");
		popup.m_DescriptionLabel = Label("WorldLockDescription", t, "");
		popup.m_TrophyIcon = Sprite("WorldLockTrophyIcon", t, "popup_trophy").gameObject;
		popup.m_TrophiesCount = Label("WorldLockTrophies", t, "");
		popup.m_ProgressBar = Build.Add<UISlider>("WorldLockProgress", t);
		popup.m_FinishButton = Button("FinishNowButton", t, "");
		popup.m_GemsIcon = Sprite("WorldLockGemsIcon", popup.m_FinishButton.transform, "hud_gem_icon");
		popup.m_FriendsGrid = Build.Obj("WorldLockFriends", t, typeof(UIGrid));
		popup.m_FriendsList = new List<GameObject>();
		for (int i = 1; i <= 4; i++)
		{
			popup.m_FriendsList.Add(Build.Obj("WorldLockFriend" + i, popup.m_FriendsGrid.transform, typeof(UITexture), typeof(ImageDownloader)));
		}
		popup.m_NoFriendsLabel = Label("WorldLockNoFriends", t, "None of your friends is in this world yet.");
		popup.m_FacebookLoginButton = FacebookButton("WorldLockFacebookButton", t);
		popup.m_Loader = Sprite("WorldLockLoader", t, "loader");
		Hidden(popup.gameObject);
		return popup;
	}

	/// <summary>The gifts popup prefab (asking friends for lives, accepting and sending gifts): a scroll list of gift rows.</summary>
	static GameObject BuildGiftPopup()
	{
		GameObject root = Build.Obj("FriendsGiftPopup", null, typeof(AudioSource), typeof(UIPanel), typeof(FriendsGiftPopupScript));
		FriendsGiftPopupScript popup = root.GetComponent<FriendsGiftPopupScript>();
		Transform t = root.transform;
		popup.m_Header = Label("GiftHeader", t, "Ask your friends for lives");
		popup.m_ItemsDragablePanel = DragableList("GiftList", "GiftGrid", t, UIGrid.Arrangement.Vertical, 80f);
		popup.m_ClippedPanel = popup.m_ItemsDragablePanel.GetComponent<UIPanel>();
		popup.m_ItemsGrid = popup.m_ItemsDragablePanel.m_MainGrid.GetComponent<UIGrid>();
		popup.m_GiftItemPrefab = Engine.Asset(BuildGiftItem);
		popup.m_HelpButton = Build.Obj("HelpButton", t, typeof(BoxCollider));
		popup.m_HelpButtonText = Label("HelpButtonText", popup.m_HelpButton.transform, "Ask for help");
		popup.m_CloseButton = Button("GiftCloseButton", t, "Close");
		popup.m_LoadingMessage = Label("GiftLoadingMessage", t, "");
		popup.m_FacebookLoginButton = FacebookButton("GiftFacebookButton", t);
		popup.m_SoundfxGiftReceived = Resources.Load<AudioClip>("Audio/GiftReceived");
		popup.m_SoundfxGiftRequest = Resources.Load<AudioClip>("Audio/GiftRequest");
		popup.m_SoundfxGiftSent = Resources.Load<AudioClip>("Audio/GiftSent");
		// Every field is set but m_Target, which the map sets on each copy (a filled one would be a second map).
		return root;
	}

	/// <summary>One gift row: a check box, the friend's picture and name, and the gift's text.</summary>
	static GameObject BuildGiftItem()
	{
		GameObject root = Build.Obj("GiftItem", null, typeof(BoxCollider), typeof(GiftItem), typeof(JuneDragablePanelContent));
		GiftItem item = root.GetComponent<GiftItem>();
		JuneDragablePanelContent content = root.GetComponent<JuneDragablePanelContent>();
		content.m_ButtonBg = Sprite("GiftItemBackground", root.transform, "list_item_bg");
		content.m_Tick = Sprite("GiftItemTick", root.transform, "tick");
		item.m_CheckBox = Build.Obj("GiftCheckBox", root.transform, typeof(BoxCollider), typeof(UIToggle)).GetComponent<UIToggle>();
		item.m_CheckBox.isChecked = true;
		item.m_ProfilePic = Build.Obj("GiftFriendPicture", root.transform, typeof(UITexture), typeof(ImageDownloader));
		item.m_FriendsName = Label("GiftFriendName", root.transform, "");
		item.m_Details = Label("GiftDetails", root.transform, "");
		return root;
	}

	/// <summary>The offer popup prefab: a character for inviting friends (sign in first, then invite).</summary>
	static GameObject BuildOfferPopup()
	{
		GameObject root = Build.Obj("OfferPopup", null, typeof(UIPanel), typeof(OfferPopupScript));
		OfferPopupScript popup = root.GetComponent<OfferPopupScript>();
		Transform t = root.transform;
		popup.m_CharacterSprite = Sprite("OfferCharacter", t, "");
		popup.m_CharacterName = Label("OfferCharacterName", t, "");
		popup.m_CharacterStatus = Label("OfferCharacterStatus", t, "Locked");
		popup.m_Message = Label("OfferMessage", t, "Invite 3 friends to get this character for free!");
		popup.m_InviteFriendsButton = Button("InviteFriendsButton", t, "Invite friends");
		popup.m_FacebookLoginButton = Button("OfferFacebookButton", t, "Connect");
		popup.m_CloseButton = Button("OfferCloseButton", t, "Close");
		popup.m_Loader = Hidden(Sprite("OfferLoader", t, "loader").gameObject);
		Build.Fill(root);
		return root;
	}

	/// <summary>The rate-us popup prefab.</summary>
	static GameObject BuildRateUsPrefab()
	{
		GameObject root = Build.Obj("RateUsPopup", null, typeof(RateMeManager));
		RateMeManager rateMe = root.GetComponent<RateMeManager>();
		Label("RateUsMessage", root.transform, "Enjoying the races? Please rate us!");
		rateMe.m_OkButton = Button("RateUsOkButton", root.transform, "Rate now");
		rateMe.m_CloseButton = Button("RateUsCloseButton", root.transform, "Later");
		Build.Fill(root);
		return root;
	}

	/// <summary>The power-intro popup prefab: what each power box can give, and the button that closes it.</summary>
	static GameObject BuildPowerIntroPopup()
	{
		GameObject root = Build.Obj("PowerIntroPopup", null, typeof(PowerIntroPopup));
		PowerIntroPopup popup = root.GetComponent<PowerIntroPopup>();
		Transform t = root.transform;
		popup.m_IntroMessage = Label("PowerIntroMessage", t, "Run through a power box to get a power, then use it!");
		string[,] powers =
		{
			{ "Egg", "Egg", "Throw it at the racer ahead to slow them down." },
			{ "Portal", "Portal", "Sends the racer it hits back to where you fired it." },
			{ "Shield", "Shield", "Keeps eggs, portals and punches away for a while." },
			{ "Speed", "Speed run", "Run faster for a few seconds." },
			{ "Time", "Time freeze", "Slows down everybody else." },
			{ "Punch", "Punch box", "Leave it behind you to punch the next racer back." },
		};
		popup.m_Powers = new List<PowerIntroItem>();
		for (int i = 0; i < powers.GetLength(0); i++)
		{
			PowerIntroItem item = Build.Add<PowerIntroItem>("Power" + powers[i, 0], t);
			item.transform.localPosition = new Vector3(0f, 200f - 70f * i, 0f);
			item.m_Power = Sprite("Power" + powers[i, 0] + "Icon", item.transform, powers[i, 0]);
			item.m_PowerName = Label("Power" + powers[i, 0] + "Name", item.transform, powers[i, 1]);
			item.m_Powerdescription = Label("Power" + powers[i, 0] + "Description", item.transform, powers[i, 2]);
			popup.m_Powers.Add(item);
		}
		popup.m_BreatButton = Button("GreatButton", t, "Great!");
		// m_Target stays unset: the opener sets it, and without one the popup only closes.
		return root;
	}
}
