// The race: one plain course builder registered under every MapName of the Zones data (later levels add the
// level pieces: enemies, obstacles, quicksand, speed pads, springs, stars, missiles, moving ledges), the racer prefabs
// "Characters/GenericPlayer" and "Characters/GenericAIPlayer" with their egg, portal and punch-box prefabs.
// World units are those of the game's scripts: platforms 188 tall, speeds and forces in the hundreds.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Widgets;

public static class RaceScenes
{
	// The course, left to right along the top of the platforms (y = 0).
	const float PlatformHeight = 188f;
	const float Gap1Start = 1800f, Gap1End = 1900f;
	const float Gap2Start = 5000f, Gap2End = 5250f;
	const float CourseStart = -200f, CourseEnd = 8300f;
	const float FinishX = 7400f;
	const float PieceLength = 600f;
	const float RacerRadius = 25f, RacerHeight = 80f;
	const float RunY = RacerHeight * 0.5f + 1f;

	/// <summary>The AIManager prefab, also the boot scene's GameInitializer reference.</summary>
	public const string AIManagerPath = "Prefabs/AIManager";

	public static void Register()
	{
		foreach (LevelInfo level in ZoneManager.AllLevels.GroupBy(l => l.MapName).Select(g => g.First()))
		{
			int number = level.LevelNumber;
			Engine.RegisterScene(level.MapName, () => BuildCourse(number));
		}
		Engine.RegisterPrefab("Characters/GenericPlayer", () => BuildRacer(false));
		Engine.RegisterPrefab("Characters/GenericAIPlayer", () => BuildRacer(true));
		Engine.RegisterPrefab(AIManagerPath, BuildAiManager);
	}

	// =========================================================================================
	// The course
	// =========================================================================================

	/// <summary>The course of a level: the first level's (the tutorial race's) stays plain, later ones hold more pieces.</summary>
	static void BuildCourse(int level)
	{
		// Start slots: the first one found (created first) takes the first lobby player, the human.
		List<GameObject> spawnPoints = new List<GameObject>();
		for (int i = 0; i < 4; i++)
		{
			LevelSpawnPoint point = Build.Add<LevelSpawnPoint>("SpawnPoint" + (i + 1), null);
			// Far enough apart that a racer's forward ray does not take the one ahead for a wall.
			point.transform.position = new Vector3(480f - 120f * i, RunY, 0f);
			point.m_iStartingPosition = i + 1;
			spawnPoints.Add(point.gameObject);
		}

		// The ground is laid in pieces, as level sections are: a racer that falls comes back near the
		// start of the piece before the gap. The last piece before a gap marks its end for the AI.
		AddGround(1, CourseStart, Gap1Start);
		AddGround(2, Gap1End, Gap2Start);
		AddGround(3, Gap2End, CourseEnd);
		AddGapMarker("GapEdge1", Gap1Start);
		AddGapMarker("GapEdge2", Gap2Start);

		// The kill zone under the whole course.
		GameObject killZone = Build.Obj("KillZone", null, typeof(DeadTrigger));
		killZone.transform.position = new Vector3((CourseStart + CourseEnd) * 0.5f, -500f, 0f);
		BoxCollider killBox = killZone.GetComponent<BoxCollider>();
		killBox.size = new Vector3(CourseEnd - CourseStart + 1000f, 200f, 100f);
		killBox.isTrigger = true;
		killZone.GetComponent<Rigidbody>().isKinematic = true;
		killZone.GetComponent<Rigidbody>().useGravity = false;

		AddPowerBox("PowerBox1", 2400f);
		AddPowerBox("PowerBox2", 3700f);

		GameObject junction = Build.Obj("TrapJunction", null, typeof(TrapJunction));
		junction.transform.position = new Vector3(3100f, RunY, 0f);

		// The jump pad before the wide second gap: its trigger is tall, so a racer jumping over it is
		// launched too.
		GameObject pad = Build.Obj("JumpPad", null, typeof(BoxCollider), typeof(AudioSource), typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(ShootUp));
		pad.transform.position = new Vector3(Gap2Start - 180f, RunY, 0f);
		BoxCollider padBox = pad.GetComponent<BoxCollider>();
		padBox.isTrigger = true;
		padBox.size = new Vector3(60f, 300f, 60f);
		padBox.center = new Vector3(0f, 110f, 0f);
		pad.GetComponent<tk2dSpriteAnimator>().Library = Library("JumpPadLibrary", "JumpPadBounce", false);
		ShootUp shootUp = pad.GetComponent<ShootUp>();
		shootUp.m_AnimatedSprite = pad.GetComponent<tk2dSpriteAnimator>();
		shootUp.m_fShootForce = 900f;
		shootUp.m_fDecisionMakingDistance = 100f;
		Build.Fill(pad);

		if (level >= 2)
		{
			AddEnemiesAndPickups();
		}
		if (level >= 3)
		{
			AddObstacles();
		}

		BuildFinish();
		BuildBackground();
		Build.Fill(Build.Obj("GameTimer", null, typeof(GameTimer)));
		BuildCamera(spawnPoints[0]);
		BuildHud();
		// Drops this race's Messenger listeners when the scene unloads.
		Build.Obj("MessengerHelper", null, typeof(MessengerHelper));
		BuildInitializer();
	}

	/// <summary>The ground from x0 to x1 in pieces of at most PieceLength.</summary>
	static void AddGround(int number, float x0, float x1)
	{
		int pieces = Mathf.CeilToInt((x1 - x0) / PieceLength);
		float length = (x1 - x0) / pieces;
		for (int i = 0; i < pieces; i++)
		{
			AddPlatform("Platform" + number + "_" + (i + 1), x0 + length * i, x0 + length * (i + 1), i == pieces - 1);
		}
	}

	/// <summary>A platform from x0 to x1 with its top at y = 0, its transform at the left end.</summary>
	static void AddPlatform(string name, float x0, float x1, bool markEnd)
	{
		float length = x1 - x0;
		GameObject go = Build.Obj(name, null, typeof(BoxCollider), typeof(Platform));
		go.layer = LayerMask.NameToLayer("Ground");
		go.transform.position = new Vector3(x0, -PlatformHeight * 0.5f, 0f);
		BoxCollider box = go.GetComponent<BoxCollider>();
		box.size = new Vector3(length, PlatformHeight, 60f);
		box.center = new Vector3(length * 0.5f, 0f, 0f);
		if (markEnd)
		{
			GameObject end = Build.Obj("PlatformEnd", go.transform);
			end.transform.localPosition = new Vector3(length, 0f, 0f);
			go.GetComponent<Platform>().m_OutOfScreenCheckObject = end;
			Build.Fill(go);
		}
	}

	/// <summary>The AI's jump point at the edge of a gap.</summary>
	static void AddGapMarker(string name, float x)
	{
		JumpDecisionPoint point = Build.Add<JumpDecisionPoint>(name, null);
		point.transform.position = new Vector3(x, 0f, 0f);
		point.m_fDecisionMakingDistance = 100f;
	}

	/// <summary>A power box at running height, so every racer passing runs through it.</summary>
	static void AddPowerBox(string name, float x)
	{
		GameObject go = Build.Obj(name, null, typeof(BoxCollider), typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(PowerUps));
		go.transform.position = new Vector3(x, RunY, 0f);
		BoxCollider box = go.GetComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(60f, 60f, 60f);
		tk2dSpriteAnimator animator = go.GetComponent<tk2dSpriteAnimator>();
		animator.Library = Library("PowerBoxLibrary", "PickUp", true, "PickUpCollection", false);
		animator.playAutomatically = true;
		PowerUps powerUps = go.GetComponent<PowerUps>();
		powerUps.m_fDecisionMakingDistance = 100f;
		powerUps.m_SFX = Build.Obj("PickupEffect", go.transform, typeof(ParticleSystem));
		Build.Fill(go);
	}

	// =========================================================================================
	// Level pieces
	// =========================================================================================

	/// <summary>
	/// From level 2: enemies (a jump on the head bounces), stars, a speed pad, a crate sunk in quicksand (the
	/// crate's slow-down lets the racer pick up speed again, as nothing else does once quicksand has stopped it)
	/// and a spring. The respawn points (near the start of the piece before each gap) all lie clear of them.
	/// </summary>
	static void AddEnemiesAndPickups()
	{
		AddStar("Star1", 620f, RunY);
		AddEnemy<StaticEnemy>("StaticEnemy", 800f, 110f, false).m_sAnimationName = "EnemyDie";
		AddStar("Star2", 800f, 200f);
		// Walks to and fro between x 1220 and 1300.
		MovingEnemy walker = AddEnemy<MovingEnemy>("MovingEnemy", 1220f, 110f, false);
		walker.m_fRunSpeed = 40f;
		walker.m_fSwitchSideInterval = 2f;
		walker.m_sAnimationName = "EnemyDie";

		// Tall triggers, so a racer jumping over them still meets them.
		Piece("SpeedPad", 2050f, 0f, new Vector3(60f, 300f, 60f), true, typeof(SpeedBoost));
		Piece("QuickSand", 2250f, 0f, new Vector3(80f, 300f, 60f), true, typeof(QuickSand));
		BreakableObstacle crate = Piece("Crate", 2250f, 0f, new Vector3(80f, 300f, 60f), true, typeof(BreakableObstacle)).GetComponent<BreakableObstacle>();
		crate.m_ObstacleType = ObstacleType.Breakable;
		crate.m_fSpeedImpactFactor = 0.5f;
		crate.m_Explosion = Explosion();
		AddStar("Star3", 2600f, RunY);

		Piece("Spring", 6100f, 0f, new Vector3(60f, 20f, 60f), true, typeof(JumpTrigger)).GetComponent<JumpTrigger>().m_fForceFeedBack = 600f;
	}

	/// <summary>
	/// From level 3: a slowing plant and a wall to jump over, ledges a trigger raises, and a launcher that, once it
	/// sees the player coming, fires slow missiles into the racers' way.
	/// </summary>
	static void AddObstacles()
	{
		AddEnemy<NormalPlant>("Plant", 2800f, 60f, true);

		UnbreakableObstacle wall = Piece("Wall", 3400f, RunY - RacerHeight * 0.5f, new Vector3(40f, RacerHeight, 60f), true, typeof(UnbreakableObstacle)).GetComponent<UnbreakableObstacle>();
		wall.m_ObstacleType = ObstacleType.Unbreakable;

		PlatformAnimationTrigger trigger = Piece("LedgeTrigger", 3900f, -500f, new Vector3(200f, 1000f, 1000f), true, typeof(Rigidbody), typeof(PlatformAnimationTrigger)).GetComponent<PlatformAnimationTrigger>();
		trigger.rigidbody.isKinematic = true;
		trigger.rigidbody.useGravity = false;
		for (int i = 0; i < 2; i++)
		{
			// Out of a jump's reach, and left of the ground piece a racer falling into the next gap respawns on.
			GameObject ledge = Piece("Ledge" + (i + 1), 4100f + 250f * i, 300f + 40f * i, new Vector3(200f, 30f, 60f), false, typeof(Platform), typeof(TweenPosition));
			TweenPosition rise = ledge.GetComponent<TweenPosition>();
			rise.from = ledge.transform.position;
			rise.to = ledge.transform.position + new Vector3(0f, 100f, 0f);
			rise.duration = 1f;
			rise.enabled = false;
			trigger.m_ListOfPlatform.Add(ledge);
		}

		// Turned to look back at the racers coming; its missile takes the same turn and, moving along its own
		// axes, runs slowly ahead of them.
		MissileLauncher launcher = Build.Add<MissileLauncher>("MissileLauncher", null);
		launcher.transform.position = new Vector3(6600f, RunY, 0f);
		launcher.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		launcher.m_Missile = Engine.Asset(BuildMissile);
	}

	/// <summary>The missile: a slow enemy without a head that knocks back each racer it meets and is gone after 8 seconds.</summary>
	static GameObject BuildMissile()
	{
		GameObject go = Piece("Missile", 0f, -15f, new Vector3(60f, 30f, 40f), true, typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(MovingEnemy), typeof(FX_AutoDestruct));
		go.GetComponent<tk2dSpriteAnimator>().Library = Library("MissileLibrary", "MissileFly", true);
		go.GetComponent<FX_AutoDestruct>().DestroyWaitTime = 8f;
		MovingEnemy missile = go.GetComponent<MovingEnemy>();
		missile.m_RaycastPoint = Build.Obj("RaycastPoint", go.transform).transform;
		missile.m_sAnimationName = "";
		missile.m_fRunSpeed = 40f;
		missile.m_fSwitchSideInterval = 100f;
		missile.m_fForceFeedback = 200f;
		missile.m_fDecisionMakingDistance = 100f;
		missile.m_Explosion = Explosion();
		return go;
	}

	/// <summary>
	/// An enemy standing on the ground at x: its body (a trigger, or solid for the plant) and its head trigger
	/// from y 110 to 150, above a running racer even when an enemy's knock-back lifts it, so running into an
	/// enemy is a hit and coming down on it a bounce. The knock-back is small enough that a racer at its run
	/// speed goes on through the enemy while thrown back, rather than running into it again and again.
	/// </summary>
	static T AddEnemy<T>(string name, float x, float height, bool solid) where T : Enemy
	{
		GameObject go = Piece(name, x, 0f, new Vector3(50f, height, 40f), !solid, typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(T));
		go.GetComponent<tk2dSpriteAnimator>().Library = Library(name + "Library", name + "Walk", true, "EnemyDie", false);
		GameObject head = Build.Obj("EnemyHead", go.transform, typeof(BoxCollider), typeof(EnemyHeadTrigger));
		head.transform.position = new Vector3(x, 130f, 0f);
		head.GetComponent<BoxCollider>().isTrigger = true;
		head.GetComponent<BoxCollider>().size = new Vector3(50f, 40f, 40f);
		T enemy = go.GetComponent<T>();
		enemy.m_HeadTrigger = head.GetComponent<EnemyHeadTrigger>();
		enemy.m_fForceFeedback = 250f;
		enemy.m_fDecisionMakingDistance = 100f;
		enemy.m_Explosion = Explosion();
		Build.Fill(go);
		return enemy;
	}

	/// <summary>The burst a broken crate or a hit enemy leaves.</summary>
	static GameObject Explosion()
	{
		return Engine.Asset(() => Build.Obj("Explosion", null, typeof(ParticleSystem), typeof(FX_AutoDestruct)));
	}

	/// <summary>A star the player collects; it then flies to the top right of the screen and fades.</summary>
	static void AddStar(string name, float x, float y)
	{
		GameObject go = Piece(name, x, y - 20f, new Vector3(40f, 40f, 40f), true, typeof(tk2dSprite), typeof(Stars), typeof(StarAnimation));
		StarAnimation animation = go.GetComponent<StarAnimation>();
		animation.m_vTargetScreenPosition = new Vector3(1180f, 740f, 0f);
		animation.m_fEffectSpeed = 5f;
	}

	/// <summary>A level piece: its box collider from bottom up, centred on x, with the given components.</summary>
	static GameObject Piece(string name, float x, float bottom, Vector3 size, bool trigger, params Type[] components)
	{
		GameObject go = Build.Obj(name, null, new[] { typeof(BoxCollider) }.Concat(components).ToArray());
		go.transform.position = new Vector3(x, bottom + size.y * 0.5f, 0f);
		BoxCollider box = go.GetComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	/// <summary>The finish line: the ribbon, the podium places behind it and the confetti.</summary>
	static void BuildFinish()
	{
		GameObject go = Build.Obj("FinishLine", null, typeof(BoxCollider), typeof(WinningPoint));
		go.transform.position = new Vector3(FinishX, 0f, 0f);
		BoxCollider box = go.GetComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(40f, 2000f, 100f);
		WinningPoint finish = go.GetComponent<WinningPoint>();
		finish.m_PositionUpdateInterval = 0.25f;
		finish.m_Positions = new List<Transform>();
		for (int i = 0; i < 4; i++)
		{
			GameObject place = Build.Obj("Podium" + (i + 1), go.transform);
			place.transform.position = new Vector3(FinishX + 500f - 100f * i, RunY, 0f);
			finish.m_Positions.Add(place.transform);
		}
		GameObject ribbon = Build.Obj("Ribbon", go.transform, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
		ribbon.transform.localPosition = new Vector3(0f, RunY, 0f);
		finish.m_RibbonSprite = ribbon.GetComponent<tk2dSpriteAnimator>();
		finish.m_RibbonSprite.Library = Library("RibbonLibrary", "RibbonCut", false);
		finish.m_EffectsList = new List<GameObject>();
		for (int i = 0; i < 2; i++)
		{
			GameObject confetti = Build.Obj("Confetti" + (i + 1), go.transform, typeof(ParticleSystem));
			confetti.transform.localPosition = new Vector3(-200f + 400f * i, 300f, 0f);
			finish.m_EffectsList.Add(confetti);
		}
		Build.Fill(go);
	}

	/// <summary>One parallax layer of three tiles laid end to end.</summary>
	static void BuildBackground()
	{
		GameObject go = Build.Obj("Background", null, typeof(BackgroundManager));
		BackgroundManager manager = go.GetComponent<BackgroundManager>();
		manager.m_UpdateTime = 1f;
		BgStruct layer = new BgStruct();
		layer.m_Level = 1;
		layer.m_BgTransformList = new List<Transform>();
		for (int i = 0; i < 3; i++)
		{
			GameObject tile = Build.Obj("BackgroundTile" + (i + 1), go.transform, typeof(MovingBackground));
			tile.transform.position = new Vector3(-1200f + 2048f * i, 300f, 200f);
			MovingBackground moving = tile.GetComponent<MovingBackground>();
			moving.m_iParallaXLevel = 1;
			moving.m_fHorizontalSpeedFactor = 0.2f;
			moving.m_fVerticalSpeedFactor = 0f;
			moving.m_fCheckInterval = 0.5f;
			moving.m_fReArrengeTime = 1f;
			moving.m_fTextureWidth = 2048f;
			moving.m_fTextureHeight = 1024f;
			GameObject end = Build.Obj("EndOfBackground", tile.transform);
			end.transform.localPosition = new Vector3(2048f, 0f, 0f);
			moving.m_EndOfBG = end.transform;
			layer.m_BgTransformList.Add(tile.transform);
		}
		manager.m_BgLevelsList = new List<BgStruct> { layer };
		Build.Fill(go);
	}

	/// <summary>The race camera (orthographic, with the tk2d camera, the race music source and the slow-time tint).</summary>
	static void BuildCamera(GameObject lastSpawnPoint)
	{
		GameObject go = Build.Obj("RaceCamera", null, typeof(Camera), typeof(tk2dCamera), typeof(AudioSource), typeof(CameraControl));
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0f, 0f, -1000f);
		Camera camera = go.GetComponent<Camera>();
		camera.orthographic = true;
		camera.cullingMask = ~(1 << LayerMask.NameToLayer("HUD"));
		go.GetComponent<CameraControl>().m_LastSpawnPoint = lastSpawnPoint;
		// The screen tint the time-freeze power fades in.
		Build.Obj("CameraBlur", go.transform, typeof(UISprite), typeof(CameraBlur));
		Build.Fill(go);
	}

	/// <summary>The race HUD: countdown, timer, rank, console, power icons, pause menu, popup, notifier.</summary>
	static void BuildHud()
	{
		int hudLayer = LayerMask.NameToLayer("HUD");
		GameObject root = Build.Obj("UI Root (HUD)", null);
		GameObject cameraObject = Build.Obj("HUDCamera", root.transform, typeof(Camera), typeof(UICamera));
		Camera hudCamera = cameraObject.GetComponent<Camera>();
		hudCamera.orthographic = true;
		hudCamera.cullingMask = 1 << hudLayer;

		GameObject go = Build.Obj("HUD", root.transform, typeof(HUDManager));
		HUDManager hud = go.GetComponent<HUDManager>();
		hud.m_fStartGameInterval = 2.5f;
		hud.m_fConsoleWindowDisplayTime = 3f;
		hud.m_GameUI = Build.Obj("GameUI", go.transform);
		Transform ui = hud.m_GameUI.transform;
		hud.m_TimerUi = Label("Timer", ui, "0");
		hud.m_PlayerRank = Label("Rank", ui, "");
		hud.m_ConsoleWindow = Label("Console", ui, " ");

		hud.m_CounterSprite = Build.Obj("Countdown", ui, typeof(UISprite), typeof(TweenScale));
		TweenScale countTween = hud.m_CounterSprite.GetComponent<TweenScale>();
		countTween.duration = 0.8f;
		countTween.to = new Vector3(2f, 2f, 1f);
		countTween.eventReceiver = go;
		countTween.enabled = false;
		hud.m_CounterSprite.SetActive(false);

		hud.m_PauseButton = Button("PauseButton", ui);
		hud.m_JumpButton = Build.Add<UIPlayTween>("JumpButton", ui);
		hud.m_JumpButton.tweenTarget = hud.m_JumpButton.gameObject;

		hud.m_SpeedPower = PowerIcon("SpeedPower", ui, go);
		hud.m_EggPower = PowerIcon("EggPower", ui, go);
		hud.m_ShieldPower = PowerIcon("ShieldPower", ui, go);
		hud.m_PortalPower = PowerIcon("PortalPower", ui, go);
		hud.m_IcePower = PowerIcon("TimePower", ui, go);
		hud.m_TrapPower = PowerIcon("PunchPower", ui, go);

		hud.m_JumpTutorial = Build.Obj("JumpTutorial", ui);
		Label("JumpHint", hud.m_JumpTutorial.transform, "Tap right or press Space to jump");
		hud.m_JumpTutorial.SetActive(false);
		hud.m_PowerTutorial = Build.Obj("PowerTutorial", ui);
		Label("PowerHint", hud.m_PowerTutorial.transform, "Tap left or press Shift to use your power");
		hud.m_PowerTutorial.SetActive(false);

		GameObject waiting = Build.Obj("Waiting", ui);
		hud.m_WaitingText = Label("WaitingText", waiting.transform, "");
		waiting.SetActive(false);
		hud.m_LoadingText = Build.Obj("LoadingText", ui);
		hud.m_LoadingText.SetActive(false);

		// The pause menu: the level's challenges, resume and home.
		hud.m_PauseMenu = Build.Obj("PauseMenu", go.transform);
		Label("PauseTitle", hud.m_PauseMenu.transform, "Paused");
		hud.m_ResumeButton = Button("ResumeButton", hud.m_PauseMenu.transform);
		hud.m_HomeButton = Button("HomeButton", hud.m_PauseMenu.transform);
		hud.m_ChallengesList = new List<UIChallengeItem>();
		for (int i = 0; i < 3; i++)
		{
			hud.m_ChallengesList.Add(ChallengeRow("PauseChallenge" + (i + 1), hud.m_PauseMenu.transform));
		}
		hud.m_PauseMenu.SetActive(false);

		hud.m_ChallengeNotifier = BuildNotifier(go.transform);

		// The popup other modes use to confirm leaving the race.
		GameObject popupObject = Build.Obj("RacePopup", go.transform, typeof(PopUp));
		PopUp popup = popupObject.GetComponent<PopUp>();
		popup.m_OkButton = Button("PopupOk", popupObject.transform);
		popup.m_CancelButton = Button("PopupCancel", popupObject.transform);
		popup.m_Message = Label("PopupMessage", popupObject.transform, "");
		popup.m_ButtonText = Label("PopupButtonText", popup.m_OkButton.transform, "Ok");
		popup.m_ButtonIcon = Build.Add<UISprite>("PopupButtonIcon", popup.m_OkButton.transform);
		hud.m_PopUpWindow = popup;
		popupObject.SetActive(false);

		SetLayer(root, hudLayer);
		Build.Fill(root);
	}

	static GameObject PowerIcon(string name, Transform parent, GameObject hud)
	{
		GameObject go = Build.Obj(name, parent, typeof(UISprite), typeof(TweenPosition), typeof(TweenScale));
		// Slides in from the left edge, then tells the HUD to show the button sprite.
		TweenPosition slide = go.GetComponent<TweenPosition>();
		slide.from = new Vector3(-760f, -300f, 0f);
		slide.to = new Vector3(-560f, -300f, 0f);
		slide.duration = 0.3f;
		slide.eventReceiver = hud;
		slide.callWhenFinished = "PowerAnimationDone";
		slide.enabled = false;
		TweenScale pulse = go.GetComponent<TweenScale>();
		pulse.from = Vector3.one;
		pulse.to = new Vector3(1.2f, 1.2f, 1f);
		pulse.duration = 0.5f;
		pulse.style = UITweener.Style.PingPong;
		pulse.eventReceiver = go;
		pulse.enabled = false;
		go.SetActive(false);
		return go;
	}

	static UIChallengeItem ChallengeRow(string name, Transform parent)
	{
		UIChallengeItem row = Build.Add<UIChallengeItem>(name, parent);
		row.m_TickMark = Build.Add<UISprite>(name + "Tick", row.transform);
		row.m_ChallengeText = Label(name + "Text", row.transform, "");
		row.m_AwardCount = Label(name + "Award", row.transform, "");
		row.m_AwardIcon = Build.Add<UISprite>(name + "AwardIcon", row.transform);
		row.m_ChallengeResponse = Label(name + "Response", row.transform, "");
		row.m_ChallengeResponse.gameObject.SetActive(false);
		row.gameObject.SetActive(false);
		return row;
	}

	static ChallengeNotificationScript BuildNotifier(Transform parent)
	{
		GameObject go = Build.Obj("ChallengeNotifier", parent, typeof(TweenPosition), typeof(ChallengeNotificationScript));
		TweenPosition slide = go.GetComponent<TweenPosition>();
		slide.from = new Vector3(0f, 500f, 0f);
		slide.to = new Vector3(0f, 300f, 0f);
		slide.duration = 0.4f;
		slide.eventReceiver = go;
		slide.enabled = false;
		ChallengeNotificationScript notifier = go.GetComponent<ChallengeNotificationScript>();
		notifier.m_ChallengeBG = Build.Add<UISprite>("NotifierBackground", go.transform);
		notifier.m_TickMark = Build.Add<UISprite>("NotifierTick", go.transform);
		notifier.m_TickMark.spriteName = "popup_correct";
		notifier.m_ChallengeText = Label("ChallengeCompleted", go.transform, "");
		return notifier;
	}

	/// <summary>
	/// The race scene's GameInitializer: in a race the game state is GamePlay, so it makes the AIManager,
	/// after every scene object exists, and AIManager.Start (which spawns the racers) comes after every
	/// scene object's Start.
	/// </summary>
	static void BuildInitializer()
	{
		GameInitializer initializer = Build.Add<GameInitializer>("GameInitializer", null);
		Build.SetField(initializer, "m_AiManagerPrefab", Engine.Prefab(AIManagerPath));
	}

	/// <summary>
	/// The AIManager prefab: its decision lists (weights and distances ahead of a point, in world
	/// units) drive the computer racers' jumps for power boxes.
	/// </summary>
	static GameObject BuildAiManager()
	{
		GameObject go = new GameObject("AIManager");
		AIManager manager = go.AddComponent<AIManager>();
		manager.m_GapDecision = Decisions(60f, 150f);
		manager.m_ObstacleDecision = Decisions(60f, 150f);
		manager.m_PowerUpsDecision = Decisions(80f, 160f);
		manager.m_JumperDecision = Decisions(40f, 100f);
		return go;
	}

	static List<DecisionStruct> Decisions(float perfect, float early)
	{
		return new List<DecisionStruct>
		{
			new DecisionStruct(Decision.Perfect, 60f, perfect),
			new DecisionStruct(Decision.Early, 30f, early),
			new DecisionStruct(Decision.Missed, 10f, 0f)
		};
	}

	// =========================================================================================
	// Racers
	// =========================================================================================

	/// <summary>The human racer (tag and layer "Player") or the computer racer (tag "Ghost", layer "AIPlayer").</summary>
	static GameObject BuildRacer(bool ai)
	{
		GameObject root = new GameObject(ai ? "GenericAIPlayer" : "GenericPlayer");
		root.tag = ai ? "Ghost" : "Player";
		root.layer = LayerMask.NameToLayer(ai ? "AIPlayer" : "Player");
		CharacterController controller = root.AddComponent<CharacterController>();
		controller.radius = RacerRadius;
		controller.height = RacerHeight;
		// The wall reads the capsule's radius and quicksand sets the body's drag: the capsule is off and the
		// body kinematic, so the controller alone still moves the racer and meets the course.
		CapsuleCollider capsule = root.AddComponent<CapsuleCollider>();
		capsule.radius = RacerRadius;
		capsule.enabled = false;
		Rigidbody body = root.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		root.AddComponent<tk2dSprite>();
		tk2dSpriteAnimator animator = root.AddComponent<tk2dSpriteAnimator>();
		AudioSource audio = root.AddComponent<AudioSource>();
		PlayerController racer = ai ? root.AddComponent<TinyAI>() : root.AddComponent<PlayerController>();
		AnimationControl animation = root.AddComponent<AnimationControl>();
		animation.m_PlayerAnimatedSprite = animator;

		racer.controller = controller;
		racer._AudioSourceControl = audio;
		racer.m_CurrentPower = new Power();
		racer.m_FreezeColor = new Color(0.6f, 0.8f, 1f, 1f);

		// The camera follows this point ahead of the racer.
		Build.Obj("FollowTransform", root.transform).transform.localPosition = new Vector3(250f, 120f, 0f);

		GameObject shield = Build.Obj("Shield", root.transform, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
		shield.GetComponent<tk2dSpriteAnimator>().Library = Library("ShieldLibrary", "Shield", true, "ShieldBreak", false);
		shield.SetActive(false);
		racer.m_ShieldObject = shield;

		GameObject indicator = Build.Obj("Indicator", root.transform, typeof(tk2dSprite));
		indicator.transform.localPosition = new Vector3(0f, 70f, 0f);
		indicator.GetComponent<tk2dSprite>().Collection = Collection("IndicatorCollection", "indicator", "arrow");
		Build.SetField(racer, "m_PlayerIndicator", indicator);

		GameObject bubble = Build.Obj("SpeechBubble", root.transform);
		bubble.transform.localPosition = new Vector3(0f, 90f, 0f);
		Build.Add<tk2dTextMesh>("SpeechText", bubble.transform);
		bubble.SetActive(false);
		Build.SetField(racer, "m_SpeechBubble", bubble);

		racer.m_PointsIndicator = Build.Add<tk2dTextMesh>("PointsText", root.transform);
		racer.m_PointsIndicator.transform.localPosition = new Vector3(0f, 110f, 0f);

		racer.m_BulletSpawnPoint = Build.Obj("BulletSpawnPoint", root.transform).transform;
		racer.m_BulletSpawnPoint.localPosition = new Vector3(RacerRadius + 35f, 0f, 0f);

		racer.m_TrailObjectArray = new List<PlayerTrail>();
		for (int i = 0; i < 3; i++)
		{
			GameObject trailObject = Build.Obj("Trail" + (i + 1), root.transform, typeof(tk2dSprite), typeof(PlayerTrail));
			trailObject.transform.localPosition = new Vector3(0f, 0f, 2f);
			trailObject.GetComponent<PlayerTrail>().m_ParentSprite = animator;
			racer.m_TrailObjectArray.Add(trailObject.GetComponent<PlayerTrail>());
		}
		racer.m_PlayerTrailEffect = Build.Obj("TrailEffect", root.transform, typeof(ParticleSystem));

		racer.edgeDetectionTransform = Build.Obj("EdgeDetection", root.transform).transform;
		racer.edgeDetectionTransform.localPosition = new Vector3(RacerRadius, -RacerHeight * 0.5f, 0f);

		// The race statistics, on a child that also catches the projectiles it touches.
		GameObject tracker = Build.Obj("EventsTracker", root.transform, typeof(BoxCollider), typeof(EventsTracker));
		tracker.GetComponent<BoxCollider>().isTrigger = true;
		tracker.GetComponent<BoxCollider>().size = new Vector3(RacerRadius * 2f, RacerHeight, 60f);
		tracker.GetComponent<EventsTracker>().m_ThisPlayerController = racer;

		racer.m_FreezeBulletPrefab = Engine.Asset(BuildEgg);
		racer.m_BulletPrefab = racer.m_FreezeBulletPrefab;
		racer.m_PortalPrefab = Engine.Asset(BuildPortal);
		racer.m_TrapPrefab = Engine.Asset(BuildPunchBox);

		if (ai)
		{
			TinyAI tinyAi = (TinyAI)racer;
			tinyAi.m_AiActivate = Build.Obj("AiActivate", root.transform).transform;
			tinyAi.m_AiActivate.localPosition = new Vector3(100f, -RacerHeight * 0.5f, 0f);
			// The dodge sensor holds the racer's own centre, so the racer's forward ray does not hit it.
			GameObject dodge = Build.Obj("AIDodge", root.transform, typeof(BoxCollider), typeof(AIDodge));
			dodge.GetComponent<BoxCollider>().isTrigger = true;
			dodge.GetComponent<BoxCollider>().size = new Vector3(300f, RacerHeight, 60f);
			dodge.GetComponent<AIDodge>().m_ParentAi = tinyAi;
		}
		Build.Fill(root);
		return root;
	}

	/// <summary>The egg (the thrower's m_FreezeBulletPrefab): flies ahead and fattens the racer it hits.</summary>
	static GameObject BuildEgg()
	{
		GameObject go = Projectile("Egg", new Vector3(40f, 40f, 40f));
		BulletBase bullet = go.AddComponent<BulletBase>();
		bullet.m_ThisSprite = go.GetComponent<tk2dSpriteAnimator>();
		bullet.m_AssociatedPower = new Power(PowerUpType.Egg);
		bullet.m_fDestroyTime = 3f;
		return go;
	}

	/// <summary>The portal: sends the racer it hits back to where it was fired.</summary>
	static GameObject BuildPortal()
	{
		GameObject go = Projectile("Portal", new Vector3(50f, 80f, 40f));
		PortalBase portal = go.AddComponent<PortalBase>();
		portal.m_ThisSprite = go.GetComponent<tk2dSpriteAnimator>();
		portal.m_AssociatedPower = new Power(PowerUpType.PortalGun);
		portal.m_fDestroyTime = 3f;
		portal.m_PortalSprite = Build.Obj("PortalSprite", go.transform, typeof(tk2dSprite));
		return go;
	}

	/// <summary>The punch box: stays where it was dropped and punches the next racer back.</summary>
	static GameObject BuildPunchBox()
	{
		GameObject go = Build.Obj("PunchBox", null, typeof(BoxCollider), typeof(AudioSource), typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
		go.GetComponent<BoxCollider>().isTrigger = true;
		go.GetComponent<BoxCollider>().size = new Vector3(40f, 40f, 40f);
		go.GetComponent<tk2dSpriteAnimator>().Library = Library("PunchBoxLibrary", "PunchBoxIdle", true);
		GameObject trigger = Build.Obj("PunchTrigger", go.transform, typeof(BoxCollider), typeof(TrapBase));
		trigger.GetComponent<BoxCollider>().isTrigger = true;
		trigger.GetComponent<BoxCollider>().size = new Vector3(50f, 60f, 40f);
		TrapBase trap = trigger.GetComponent<TrapBase>();
		trap.m_ThisSprite = go.GetComponent<tk2dSpriteAnimator>();
		GameObject punch = Build.Obj("Punch", trigger.transform, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
		punch.GetComponent<tk2dSpriteAnimator>().Library = Library("PunchLibrary", "Punch", false);
		punch.SetActive(false);
		trap.m_PunchSprite = punch.transform;
		return go;
	}

	static GameObject Projectile(string name, Vector3 size)
	{
		GameObject go = Build.Obj(name, null, typeof(BoxCollider), typeof(Rigidbody), typeof(AudioSource), typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
		go.GetComponent<BoxCollider>().isTrigger = true;
		go.GetComponent<BoxCollider>().size = size;
		go.GetComponent<Rigidbody>().isKinematic = true;
		go.GetComponent<Rigidbody>().useGravity = false;
		go.GetComponent<tk2dSpriteAnimator>().Library = Library(name + "Library", name + "Fly", true);
		return go;
	}

	// =========================================================================================
	// Helpers
	// =========================================================================================

	/// <summary>A tappable widget: a collider for the tap, a sprite to show.</summary>
	static GameObject Button(string name, Transform parent)
	{
		GameObject go = Build.Obj(name, parent, typeof(BoxCollider), typeof(UISprite));
		go.GetComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
		return go;
	}

	static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform child in go.transform)
		{
			SetLayer(child.gameObject, layer);
		}
	}

	/// <summary>A placeholder animation library asset with the named clips (name, loops) of four frames.</summary>
	static tk2dSpriteAnimation Library(string name, params object[] clips)
	{
		GameObject go = Engine.Asset(() => new GameObject(name));
		tk2dSpriteAnimation library = go.AddComponent<tk2dSpriteAnimation>();
		List<tk2dSpriteAnimationClip> list = new List<tk2dSpriteAnimationClip>();
		for (int i = 0; i + 1 < clips.Length; i += 2)
		{
			tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[4];
			for (int f = 0; f < frames.Length; f++)
			{
				frames[f] = new tk2dSpriteAnimationFrame();
				frames[f].spriteId = f;
			}
			bool loops = (bool)clips[i + 1];
			list.Add(new tk2dSpriteAnimationClip((string)clips[i], 10f,
				loops ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once, frames));
		}
		library.clips = list.ToArray();
		return library;
	}

	/// <summary>A placeholder sprite collection asset holding the named sprites.</summary>
	static tk2dSpriteCollectionData Collection(string name, params string[] sprites)
	{
		GameObject go = Engine.Asset(() => new GameObject(name));
		tk2dSpriteCollectionData data = go.AddComponent<tk2dSpriteCollectionData>();
		data.spriteDefinitions = sprites.Select(s => new tk2dSpriteDefinition(s)).ToArray();
		return data;
	}
}
