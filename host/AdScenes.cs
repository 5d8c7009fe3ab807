// The interactive ad's scenes (weapon choice "GameScreen", the three cut-scenes, the install screen), the
// hero-versus-bat battle scene ("BattleScene", opened only by `load`), and the house-ad popup of the map.
using System;
using System.Collections.Generic;
using UnityEngine;
using static Widgets;

public static class AdScenes
{
	/// <summary>
	/// Each name must match the string later given to Application.LoadLevel, including a typed
	/// `load`.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("GameScreen", BuildGameScreen);
		Engine.RegisterScene("PunchBoxAdScene", BuildPunchBoxAdScene);
		Engine.RegisterScene("RocketAdScene", BuildRocketAdScene);
		Engine.RegisterScene("PortalAdScene", BuildPortalAdScene);
		Engine.RegisterScene("InstallerScene", BuildInstallerScene);
		Engine.RegisterScene("BattleScene", BuildBattleScene);
	}

	// ---------------------------------------------------------------- shared pieces

	/// <summary>A tappable object with its own caption; a tap runs onTap, as the scene's button wiring would.</summary>
	static GameObject Button(string name, Transform parent, string caption, Action onTap)
	{
		GameObject go = Widgets.Button(name, parent, caption);
		go.AddComponent<UISprite>();
		// A null onTap adds no listener here. The battle meter's buttons and the house-ad close
		// button are built that way.
		if (onTap != null)
		{
			// Each call adds its own delegate, so wiring the same object twice would run onTap
			// twice per tap. The tapped object passed in is ignored.
			UIEventListener.Get(go).onClick += delegate(GameObject tapped) { onTap(); };
		}
		return go;
	}

	static GameObject At(GameObject go, float x, float y)
	{
		// The position is local to the parent and z is always reset to 0. Returning the same
		// object lets a builder wrap Build.Obj or Button in one expression.
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	/// <summary>The scene's main camera (UI sounds play at its position).</summary>
	static GameObject MainCamera(params Type[] extra)
	{
		GameObject cam = Build.Obj("Main Camera", null, typeof(Camera));
		// The tag is what Camera.main looks up.
		cam.tag = "MainCamera";
		// Ten units back along z, so objects placed at z 0 are in front of it.
		cam.transform.position = new Vector3(0f, 0f, -10f);
		foreach (Type type in extra)
		{
			cam.AddComponent(type);
		}
		return cam;
	}

	/// <summary>A blank effect asset (instantiated by the code).</summary>
	static GameObject EffectAsset(string name)
	{
		return Engine.Asset(() => Build.Obj(name, null, typeof(UISprite)));
	}

	// ---------------------------------------------------------------- GameScreen: pick a weapon or "not now"

	static readonly string[] s_ThemeNames = { "closeup", "futuristic", "grey" };

	static void BuildGameScreen()
	{
		MainCamera();
		GameObject root = Build.Obj("AdMainScene", null, typeof(UIPanel));
		AdMainSceneScript script = root.AddComponent<AdMainSceneScript>();
		script.GameBG = Build.Add<UITexture>("GameBG", root.transform);

		GameObject[] panels = new GameObject[3];
		// The loop count, s_ThemeNames and the three ThemeNPanel fields all assume exactly three
		// themes.
		for (int i = 0; i < 3; i++)
		{
			panels[i] = Build.Obj("Theme" + (i + 1) + "Panel", root.transform);
			Label("Theme", panels[i].transform, s_ThemeNames[i]);
		}
		script.Theme1Panel = panels[0];
		script.Theme2Panel = panels[1];
		script.Theme3Panel = panels[2];

		Label("Heading", root.transform, "Pick a weapon");
		// `click` finds objects by name, not by caption, so this "Punch box" button is tapped as
		// ShurikenButton.
		At(Button("ShurikenButton", root.transform, "Punch box", script.ShurikenButtonTapped), -300f, 0f);
		At(Button("PortalButton", root.transform, "Portal", script.PortalButtonTapped), 0f, 0f);
		At(Button("RocketButton", root.transform, "Rocket", script.RocketButtonTapped), 300f, 0f);
		At(Button("CloseButton", root.transform, "Not now", script.CloseButtonTapped), 0f, -300f);
		Build.Fill(root);
	}

	// ---------------------------------------------------------------- the three cut-scenes

	/// <summary>The cut-scene camera: CameraZoom drives the tk2dCamera's zoom and its own position.</summary>
	static void CutSceneCamera()
	{
		MainCamera(typeof(tk2dCamera), typeof(CameraZoom));
	}

	static GameObject Figure(string name, Transform parent, float x, float y)
	{
		return At(Build.Obj(name, parent, typeof(SkeletonAnimation)), x, y);
	}

	/// <summary>A speech bubble with its tk2d text.</summary>
	static GameObject Bubble(Transform parent, float y, out tk2dTextMesh text)
	{
		GameObject bubble = At(Build.Obj("SpeechBubble", parent, typeof(tk2dSprite)), 0f, y);
		text = Build.Add<tk2dTextMesh>("SpeechText", bubble.transform);
		return bubble;
	}

	static void BuildPunchBoxAdScene()
	{
		CutSceneCamera();
		GameObject root = Build.Obj("PunchBoxAdScene", null);
		PunchBoxAdScript script = root.AddComponent<PunchBoxAdScript>();
		script.Ninja = Figure("Ninja", root.transform, -300f, -100f);
		AudioSource punchSound = script.Ninja.AddComponent<AudioSource>();
		punchSound.enabled = false;
		script.Samurai = Figure("Samurai", root.transform, -700f, -100f);
		script.Punchbox = At(Build.Obj("Punchbox", root.transform, typeof(tk2dSprite)), 400f, -150f);
		script.PunchHand = At(Build.Obj("PunchHand", root.transform, typeof(tk2dSprite), typeof(tk2dSpriteAnimator)), 400f, -100f);
		script.PunchHand.GetComponent<tk2dSpriteAnimator>().Library = PunchAnimation();
		// The out argument fills script.SpeechText directly, which is why the next line can set
		// its text.
		script.SpeechBubble = Bubble(root.transform, 100f, out script.SpeechText);
		script.SpeechText.text = "OUCH !";
		Build.Fill(root);
	}

	/// <summary>The punch hand's animation library: one clip played once.</summary>
	static tk2dSpriteAnimation PunchAnimation()
	{
		GameObject asset = Engine.Asset(delegate
		{
			tk2dSpriteAnimation library = Build.Add<tk2dSpriteAnimation>("PunchHandAnimation", null);
			tk2dSpriteAnimationFrame[] frames = { new tk2dSpriteAnimationFrame(), new tk2dSpriteAnimationFrame(), new tk2dSpriteAnimationFrame() };
			// Three frames at 12 frames per second make the punch last 3 / 12 = 0.25 s, and
			// WrapMode.Once keeps it from looping.
			library.clips = new[] { new tk2dSpriteAnimationClip("Punch", 12f, tk2dSpriteAnimationClip.WrapMode.Once, frames) };
			return library.gameObject;
		});
		// Engine.Asset hands back the library's game object, so the component is fetched from it
		// again.
		return asset.GetComponent<tk2dSpriteAnimation>();
	}

	static void BuildRocketAdScene()
	{
		CutSceneCamera();
		GameObject root = Build.Obj("RocketAdScene", null);
		RocketSceneScript script = root.AddComponent<RocketSceneScript>();
		// The ninja and the blast share x -14, so the blast is drawn at the ninja. The samurai
		// starts at -800, far to the left.
		script.Ninja = Figure("Ninja", root.transform, -14f, 100f);
		script.Samurai = Figure("Samurai", root.transform, -800f, 100f);
		script.Rocket = At(Build.Obj("Rocket", root.transform, typeof(tk2dSprite)), 0f, 125f);
		script.Blast = At(Build.Obj("Blast", root.transform, typeof(tk2dSprite)), -14f, 125f);
		script.SpeechBubble = Bubble(root.transform, 250f, out script.SpeechText);
		Build.Fill(root);
	}

	static void BuildPortalAdScene()
	{
		CutSceneCamera();
		GameObject root = Build.Obj("PortalAdScene", null);
		SilhouetteSceneScript script = root.AddComponent<SilhouetteSceneScript>();
		script.Ninja = Figure("Ninja", root.transform, 100f, 53f);
		script.Samurai = Figure("Samurai", root.transform, -800f, 53f);
		script.Portal = At(Build.Obj("Portal", root.transform, typeof(tk2dSprite)), 1000f, 53f);
		// Only the bubble is handed to the script. The text stays local and its line is set once
		// here.
		tk2dTextMesh text;
		script.SpeechBubble = Bubble(root.transform, 200f, out text);
		text.text = "GOT YOU !";
		Build.Fill(root);
	}

	// ---------------------------------------------------------------- InstallerScene: install or close

	static void BuildInstallerScene()
	{
		MainCamera();
		GameObject root = Build.Obj("InstallScene", null, typeof(UIPanel));
		InstallSceneScript script = root.AddComponent<InstallSceneScript>();
		script.GameBG = Build.Add<UITexture>("GameBG", root.transform);
		script.WhiteBG = Build.Obj("WhiteBG", root.transform, typeof(UISprite));
		Tween<TweenAlpha>(script.WhiteBG);
		script.NormalText = Label("NormalText", root.transform, "Get the new ninja game, free").gameObject;
		script.FutureText = Label("FutureText", root.transform, "The future of ninja running is here, free").gameObject;
		// Both install buttons share (0, -200) and the same handler. They differ only in object
		// name, which is what `click` uses.
		script.InstallButton = At(Button("InstallButton", root.transform, "Install", script.InstallButtonTapped), 0f, -200f);
		script.FutureInstallButton = At(Button("FutureInstallButton", root.transform, "Install", script.InstallButtonTapped), 0f, -200f);
		script.CloseButton = At(Button("CloseButton", root.transform, "Not now", script.CloseButtonTapped), 500f, 300f);

		// The weapon messages are art that pops in (scale 0 to 0.8) for the weapon the player picked.
		script.MessagePanel = Build.Obj("MessagePanel", root.transform);
		// Each weapon gets exactly three messages, and each list is a copy of the array Messages
		// returns.
		script.punchBoxMessageArray = new List<GameObject>(Messages(script.MessagePanel.transform, "punchbox", 3));
		script.rocketMessageArray = new List<GameObject>(Messages(script.MessagePanel.transform, "rocket", 3));
		script.portalMessageArray = new List<GameObject>(Messages(script.MessagePanel.transform, "portal", 3));
		Build.Fill(root);
	}

	static GameObject[] Messages(Transform parent, string weapon, int count)
	{
		GameObject[] messages = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			// The object and its sprite share one name, e.g. "rocket_message_2" for i = 1.
			UISprite sprite = Build.Add<UISprite>(weapon + "_message_" + (i + 1), parent);
			sprite.spriteName = weapon + "_message_" + (i + 1);
			// Messages go down 100 apart: y = 150, 50, -50 for i = 0, 1, 2.
			sprite.transform.localPosition = new Vector3(0f, 150f - 100f * i, 0f);
			sprite.transform.localScale = Vector3.zero;
			messages[i] = sprite.gameObject;
		}
		return messages;
	}

	// ---------------------------------------------------------------- BattleScene: meter, hero and bat

	static void BuildBattleScene()
	{
		MainCamera();
		GameObject root = Build.Obj("Battle", null, typeof(UIPanel));
		// One label asset serves the floating point labels of both fighters.
		GameObject labelAsset = Engine.Asset(delegate
		{
			GameObject label = Build.Obj("PointsLabel", null, typeof(LabelAniScript), typeof(UILabel));
			Tween<TweenPosition>(label);
			Tween<TweenAlpha>(label);
			return label;
		});
		// Built once and handed to the hero, the bat and the meter, so all three share one glow
		// asset.
		GameObject barGlow = EffectAsset("fx_bar_green");

		// The hero, on the left.
		GameObject heroAnchor = At(Build.Obj("HeroAnchor", root.transform, typeof(UIAnchor)), -350f, 0f);
		GameObject heroObj = Build.Obj("Hero", heroAnchor.transform, typeof(UISprite), typeof(UISpriteAnimation), typeof(AudioSource));
		PcControl hero = heroObj.AddComponent<PcControl>();
		hero.hpBar = HealthBar("HeroHpBar", root.transform, -350f, 300f, out hero.m_Thumb);
		// The background bar sits exactly under the hp bar, and its thumb is discarded.
		hero.hpBgBar = HealthBar("HeroHpBgBar", root.transform, -350f, 300f);
		hero.PcHealth = Label("HeroHealth", root.transform, "");
		hero.m_RedMask = Build.Obj("RedMask", root.transform, typeof(UISprite));
		// The red mask starts fully transparent.
		hero.m_RedMask.GetComponent<UISprite>().alpha = 0f;
		Tween<TweenAlpha>(hero.m_RedMask);
		hero.m_LabelPrefab = labelAsset;
		hero.m_fx_Bar_Green_Prefabs = barGlow;
		hero.m_HealAniPrefab = EffectAsset("fx_heal");
		hero.m_DamageAniPrefab = EffectAsset("fx_hero_damage");
		hero.m_VictoryAniPrefab = EffectAsset("fx_victory");

		// The bat, on the right, with its shadow and poison mark.
		GameObject batAnchor = At(Build.Obj("BatAnchor", root.transform, typeof(UIAnchor)), 350f, 0f);
		GameObject batObj = Build.Obj("Bat", batAnchor.transform, typeof(UISprite), typeof(UISpriteAnimation), typeof(AudioSource));
		Tween<TweenPosition>(batObj);
		NpcControl bat = batObj.AddComponent<NpcControl>();
		bat.hpBar = HealthBar("BatHpBar", root.transform, 350f, 300f, out bat.m_Thumb);
		bat.hpBgBar = HealthBar("BatHpBgBar", root.transform, 350f, 300f);
		bat.NpcHealth = Label("BatHealth", root.transform, "");
		bat.m_Shadow = Build.Obj("BatShadow", batAnchor.transform, typeof(UISprite));
		Tween<TweenAlpha>(bat.m_Shadow);
		bat.m_PoisonMark = At(Build.Obj("PoisonMark", batAnchor.transform, typeof(UISprite)), 0f, 150f);
		Tween<TweenPosition>(bat.m_PoisonMark);
		Tween<TweenAlpha>(bat.m_PoisonMark);
		// The hits-left label is a child of the poison mark, so it is hidden along with the mark
		// while that is inactive.
		bat.m_lbl_PoisonDamageChance = Label("PoisonHitsLeft", bat.m_PoisonMark.transform, "");
		bat.m_PoisonMark.SetActive(false);
		bat.m_LabelPrefab = labelAsset;
		bat.m_fx_Bar_Green_Prefabs = barGlow;
		bat.fx_Poison_FumesPrefab = EffectAsset("fx_poison_fumes");
		bat.fx_Poison_DamagePrefab = EffectAsset("fx_poison_damage");
		// A one-element array: the bat has a single damage effect.
		bat.arrDamageAniPrefab = new[] { EffectAsset("fx_enemy_damage") };

		// The meter at the bottom: switch (heal / poison) and fire.
		GameObject meterObj = At(Build.Obj("Meter", root.transform, typeof(AudioSource)), 0f, -300f);
		MeterScript meter = meterObj.AddComponent<MeterScript>();
		meter.meterBar = HealthBar("MeterBar", meterObj.transform, 0f, 0f, out meter.m_Thumb);
		// The meter starts empty.
		meter.meterBar.sliderValue = 0f;
		Build.Obj("Foreground", meter.meterBar.transform, typeof(UISprite));
		meter.arrStage = new GameObject[3];
		for (int i = 0; i < meter.arrStage.Length; i++)
		{
			// Stage markers sit 100 apart at x = -200, -100, 0, and 60 above the bar.
			GameObject stage = At(Build.Obj("Stage" + (i + 1), meterObj.transform), -200f + 100f * i, 60f);
			Build.Obj("base", stage.transform, typeof(UISprite));
			Tween<TweenAlpha>(Build.Obj("glow", stage.transform, typeof(UISprite)));
			Build.Obj("lock", stage.transform, typeof(UISprite));
			meter.arrStage[i] = stage;
		}
		// Built with no tap handler here, like the fire button.
		meter.m_SwitchButton = At(Button("SwitchButton", meterObj.transform, "Switch", null), -300f, 0f);
		// The fire button gets its place (300, 0) from this holder, alongside the rays.
		GameObject fireHolder = At(Build.Obj("FireButtonHolder", meterObj.transform), 300f, 0f);
		Build.Obj("rays", fireHolder.transform, typeof(UISprite));
		meter.m_FireButton = Button("FireButton", fireHolder.transform, "Fire", null);
		meter.m_lbl_PowerName = Label("PowerName", meterObj.transform, "");
		meter.m_fx_Bar_Green_Prefabs = barGlow;
		meter.m_fx_Bar_Blue_Prefabs = EffectAsset("fx_bar_blue");
		Build.Fill(root);

		// Drops the hero's and the bat's Messenger listeners when the scene unloads.
		Build.Obj("MessengerHelper", null, typeof(MessengerHelper));
	}

	static UISlider HealthBar(string name, Transform parent, float x, float y)
	{
		GameObject thumb;
		return HealthBar(name, parent, x, y, out thumb);
	}

	static UISlider HealthBar(string name, Transform parent, float x, float y, out GameObject thumb)
	{
		// Every bar gets a child named "Thumb", whether or not the caller keeps it.
		UISlider bar = Build.Add<UISlider>(name, parent);
		At(bar.gameObject, x, y);
		thumb = Build.Obj("Thumb", bar.transform, typeof(UISprite));
		return bar;
	}

	// ---------------------------------------------------------------- the map's house-ad popup

	/// <summary>
	/// The house-ad popup of the map: JuneAdsManager fetches the ad list and shows the first ad's image with
	/// its close button; until then (and when the ad service does not answer, as here) nothing of it shows.
	/// </summary>
	public static GameObject AddHouseAdPopup(Transform parent)
	{
		GameObject popup = Build.Obj("HouseAdPopup", parent);
		popup.transform.localPosition = new Vector3(0f, 0f, -300f);
		JuneAdsManager ads = popup.AddComponent<JuneAdsManager>();
		ads.m_Bg = Build.Obj("HouseAdBg", popup.transform, typeof(UISprite));
		ads.sprite = Build.Add<UITexture>("HouseAd", popup.transform);
		ads.m_AdObject = ads.sprite.gameObject;
		// The collider lets the ad image take taps.
		ads.m_AdObject.AddComponent<BoxCollider>();
		ads.m_CloseButton = At(Button("HouseAdCloseButton", popup.transform, "Close", null), 250f, 200f);
		// All three start inactive, so `click` refuses them until JuneAdsManager shows them.
		ads.m_Bg.SetActive(false);
		ads.m_AdObject.SetActive(false);
		ads.m_CloseButton.SetActive(false);
		return popup;
	}
}
