using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The interactive ad (weapon choice, cut-scenes, install screen, back to where the player was going),
/// the map's house-ad popup, and the hero-versus-bat battle scene, each through the start.
/// </summary>
public class AdJobsTests
{
	/// <summary>One run for the ad flow and the map (four ad showings, three races), shared by two tests.</summary>
	static readonly Lazy<(string Output, string Saved)> s_AdRun = new Lazy<(string Output, string Saved)>(RunAdFlow);

	static (string Output, string Saved) RunAdFlow()
	{
		string dir = StartRunner.NewDataDir();
		string output = StartRunner.Run(dir,
			// First run: the tutorial race; its results screen goes back to the menu.
			"wait 5", "click GoRaceButton", "wait 5", "click GreatButton", "wait 45", "click NextButton", "wait 5",
			"click SkipFacebookButton", "wait 1", "type PlayerNameInput Ann", "click PlayerNameEnterButton", "wait 3",
			// Second race: its results screen's Next opens the interactive ad (theme 1).
			"click Level1", "wait 3", "click PlayButton", "wait 50",
			"click NextButton", "wait 3", "show",
			"click ShurikenButton", "wait 1", "show", "wait 13", "show",
			"click InstallButton", "wait 3", "show",
			// Third race: "Play again" opens the ad (theme 2); not now on the install screen replays the level.
			"click Level1", "wait 3", "click PlayButton", "wait 50",
			"click PlayAgainButton", "wait 3", "show",
			"click RocketButton", "wait 1", "show", "wait 9", "show",
			"click CloseButton", "wait 3", "show",
			// Fourth race: no interactive ad is due, Next goes straight to the map.
			"wait 50", "click NextButton", "wait 3", "show",
			// The ad opened again (theme 3, then 1): the portal, then "not now" on the weapon screen.
			"load GameScreen", "frames 1", "show",
			"click PortalButton", "wait 1", "show", "wait 10", "show",
			"click InstallButton", "wait 3", "show",
			"load GameScreen", "frames 1", "show",
			"click CloseButton", "wait 3", "show",
			"quit");
		return (output, StartRunner.Saved(dir));
	}

	[Fact]
	public void WeaponsPlayTheirCutScenesAndTheInstallScreenReturnsWhereThePlayerWasGoing()
	{
		string output = s_AdRun.Value.Output.Replace("\r", "");
		List<string> shows = StartRunner.Shows(output);
		Assert.True(shows.Count == 15, output);

		// Results screen's Next, ad due: the weapon screen in theme 1, punch-box cut-scene, install, map.
		Assert.Contains("scene: GameScreen", shows[0]);
		Assert.Contains("label Theme: closeup", shows[0]);
		Assert.Contains("label ShurikenButton: Punch box", shows[0]);
		Assert.Contains("scene: PunchBoxAdScene", shows[1]);
		Assert.Contains("scene: InstallerScene", shows[2]);
		Assert.Contains("label InstallButton: Install", shows[2]);
		Assert.Contains("[Application] OpenURL https://store.example/android/app/sample-game", output);
		Assert.Contains("scene: ZoneSelectionScene", shows[3]);

		// "Play again": theme 2, rocket cut-scene, the future install screen; not now replays the level.
		Assert.Contains("label Theme: futuristic", shows[4]);
		Assert.Contains("scene: RocketAdScene", shows[5]);
		Assert.Contains("label FutureInstallButton: Install", shows[6]);
		Assert.Contains("scene: Woodland1", shows[7]);

		// No ad due after the fourth race: straight to the map.
		Assert.Contains("scene: ZoneSelectionScene", shows[8]);

		// Theme 3 and the portal cut-scene; then theme 1 again and "not now" on the weapon screen.
		Assert.Contains("label Theme: grey", shows[9]);
		Assert.Contains("scene: PortalAdScene", shows[10]);
		Assert.Contains("scene: InstallerScene", shows[11]);
		Assert.Contains("scene: ZoneSelectionScene", shows[12]);
		Assert.Contains("label Theme: closeup", shows[13]);
		Assert.Contains("scene: ZoneSelectionScene", shows[14]);
		Assert.DoesNotContain("Exception", output);

		// Four showings: the stored theme went 1, 2, 3, 1 and waits at 2; the install tap is remembered.
		string saved = s_AdRun.Value.Saved;
		Assert.Matches(new Regex(@"\bTheme\t2\b"), saved);
		Assert.Matches(new Regex(@"\bIS_NJDASH_INSTALL_BUTTON_TAPPED\t1\b"), saved);
	}

	[Fact]
	public void TheMapsHouseAdStaysHiddenWithoutTheAdService()
	{
		string output = s_AdRun.Value.Output.Replace("\r", "");
		Assert.Matches(new Regex(@"\[JuneAPI\] GET Request - http://adnet\.example/\S+/getads\?pl=android"), output);
		foreach (string show in StartRunner.Shows(output))
		{
			Assert.DoesNotContain("HouseAd", show);
		}
	}

	[Fact]
	public void AFailedHouseAdImageIsNotCached()
	{
		InProcess.FreshGame();
		string url = GameServer.Server.Start() + "/ads/missing.png";
		string cached = System.IO.Path.Combine(UnityEngine.Application.temporaryCachePath, Util.SHA1Encode(url));
		JuneAdsManager ads = new UnityEngine.GameObject("HouseAdPopup").AddComponent<JuneAdsManager>();
		CoroutinerInstance download = Coroutiner.StartCoroutine(ads.LoadImage(url));
		for (int frame = 0; download != null && frame < 600; frame++)
		{
			UnityEngine.Engine.Step();
			System.Threading.Thread.Sleep(5);
		}
		Assert.True(download == null, "no answer in time");
		Assert.False(System.IO.File.Exists(cached));
	}

	[Fact]
	public void HealAndPoisonFromTheMeterUntilTheBatDies()
	{
		List<string> commands = new List<string> { "wait 5", "load BattleScene", "wait 1.5", "show" };
		// Switch to poison (the meter refills), fire: the bat loses 25. Switch to heal, fire: the hero gets +250.
		commands.AddRange(new[] { "click SwitchButton", "wait 1.1", "click FireButton", "wait 2.5", "show" });
		commands.AddRange(new[] { "click SwitchButton", "wait 1.1", "click FireButton", "wait 1", "show" });
		for (int i = 0; i < 21; i++)
		{
			commands.AddRange(new[] { "click SwitchButton", "wait 1.1", "click FireButton", "wait 1.1" });
			commands.AddRange(new[] { "click SwitchButton", "wait 1.1", "click FireButton", "wait 1.1" });
		}
		commands.AddRange(new[] { "wait 4", "show", "quit" });
		string dir = StartRunner.NewDataDir();
		string output = StartRunner.Run(dir, commands.ToArray()).Replace("\r", "");
		List<string> shows = StartRunner.Shows(output);
		Assert.True(shows.Count == 4, output);

		Assert.Contains("scene: BattleScene", shows[0]);
		Assert.Contains("label HeroHealth: 950", shows[0]);
		Assert.Contains("label BatHealth: 550", shows[0]);
		Assert.Contains("label PowerName: HEAL", shows[0]);

		Assert.Contains("label PowerName: POISON", shows[1]);
		Assert.Contains("label BatHealth: 525", shows[1]);
		Assert.Contains("label PoisonHitsLeft: 2", shows[1]);
		Assert.Contains(": -25", shows[1]);

		Assert.Contains("label PowerName: HEAL", shows[2]);
		Assert.Contains(": +250", shows[2]);
		Assert.Contains("label HeroHealth: 950", shows[2]);

		// 22 poisons of 25 take the bat's 550.
		Assert.Contains("label BatHealth: 0", shows[3]);
		Assert.DoesNotContain("Exception", output);
		// Both meters were emptied by their last shot.
		Assert.Matches(new Regex(@"\bCURRENT_METER_BAR_PLANT\t0\b"), StartRunner.Saved(dir));
	}

	static int PoisonDamageEffects()
	{
		int count = 0;
		foreach (UnityEngine.Object sprite in UnityEngine.Object.FindObjectsOfType(typeof(UISprite)))
		{
			count += sprite.name.StartsWith("fx_poison_damage") ? 1 : 0;
		}
		return count;
	}

	[Fact]
	public void APoisonAgainReplacesItsEffectAndARestartClearsThePoison()
	{
		InProcess.FreshGame();
		AdScenes.Register();
		UnityEngine.Application.LoadLevel("BattleScene");
		for (int i = 0; i < 10; i++)
		{
			UnityEngine.Engine.Step();
		}
		NpcControl bat = (NpcControl)UnityEngine.Object.FindObjectOfType(typeof(NpcControl));
		// Two poisons, 3 s apart: one poison effect at a time under the bat.
		for (int i = 0; i < 180; i++)
		{
			if (i % 90 == 0)
			{
				Messenger.Broadcast<float>("POISON_ATTACK_BUTTON_TAPPED", 25f);
			}
			UnityEngine.Engine.Step();
		}
		Assert.Equal(1, PoisonDamageEffects());
		Assert.True(bat.m_PoisonMark.activeSelf);

		// A new game starts without the poison: no mark, no effect, and a hit counts no poison down from 2.
		Messenger.Broadcast("RESTART_GAME");
		UnityEngine.Engine.Step();
		bat.Damage(0);
		UnityEngine.Engine.Step();
		Assert.Equal(0, PoisonDamageEffects());
		Assert.False(bat.m_PoisonMark.activeSelf);
		Assert.Equal("2", bat.m_lbl_PoisonDamageChance.text);
	}
}
