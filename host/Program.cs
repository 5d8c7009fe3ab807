// The start: registers the scenes and prefabs, starts the game server stand-in, loads the boot scene and
// then drives the engine stand-in with one typed command a line (end of input quits).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Sets up a text-driven session: it registers the scenes, points the game's API base URL at a
/// server, loads Scenes.First, steps the engine once, and then feeds standard input to Run. Run
/// skips blank lines and lines starting with '#', echoes each other line and passes it to Execute.
/// Execute treats the first word as a case-insensitive command and the rest as its argument. Scene
/// commands step the engine once afterwards, and wait and frames advance it themselves. A failing
/// command is printed and reading goes on, while quit, a game quit or end of input ends the session
/// through Engine.Quit.
/// </summary>
public static class Program
{
	/// <summary>
	/// Printed after any unknown command, so it should list the same words the switch in Execute
	/// accepts.
	/// </summary>
	const string Help = "commands: wait S | frames N | click NAME | key KEY | type NAME TEXT | answer BUTTON | show | pause | resume | load SCENE | quit";

	public static int Main(string[] args)
	{
		// Scenes are registered and the API URL is set before the boot scene is loaded, and one
		// step runs before the first command is read.
		Scenes.Register();
		StartServer();
		Application.LoadLevel(Scenes.First);
		Engine.Step();
		Run(Console.In);
		// Run catches every exception a command throws, so a session that reaches here returns 0
		// even if commands failed.
		return 0;
	}

	/// <summary>Points the game at GAME_API_URL, else at the game server stand-in started here.</summary>
	public static void StartServer()
	{
		string url = Environment.GetEnvironmentVariable("GAME_API_URL");
		// An empty variable counts as unset and starts the local server instead.
		if (string.IsNullOrEmpty(url))
		{
			url = GameServer.Server.Start();
		}
		// Trailing slashes are removed, so "x/" and "x//" both become "x".
		JuneAPI.API_URL.BASE_URL = url.TrimEnd('/');
	}

	/// <summary>Reads commands until "quit", a quit of the game, or the end of input.</summary>
	public static void Run(TextReader input)
	{
		string line;
		// ReadLine gives null at end of input, which ends the loop the same way quit does.
		while ((line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			// The echo goes out before the command runs, so each command's output follows its own
			// line in the transcript.
			Console.WriteLine("> " + line);
			bool keepGoing;
			try
			{
				keepGoing = Execute(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e);
				// A throwing command is reported with its full exception and the next line is
				// still read.
				keepGoing = true;
			}
			// QuitRequested is checked after every command, so a quit from inside the game stops
			// the loop even when more lines remain.
			if (!keepGoing || Engine.QuitRequested)
			{
				break;
			}
		}
		// Reached on all three exits: quit, a game quit and end of input.
		Engine.Quit();
		Console.WriteLine("bye");
	}

	/// <summary>Runs one command line; false when it was "quit".</summary>
	public static bool Execute(string line)
	{
		string command = line;
		string rest = "";
		int space = line.IndexOf(' ');
		// The split is at the first space, so "type Field hello world" gives command "type" and
		// rest "Field hello world".
		if (space > 0)
		{
			command = line.Substring(0, space);
			rest = line.Substring(space + 1).Trim();
		}
		switch (command.ToLowerInvariant())
		{
			case "wait":
			{
				float seconds;
				// The invariant culture makes "0.5" parse whatever the machine locale is. A
				// negative or unparsable value prints usage and does not run the engine.
				if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
				{
					Console.WriteLine("usage: wait SECONDS");
					break;
				}
				Engine.Run(seconds);
				break;
			}
			case "frames":
			{
				int frames;
				if (!int.TryParse(rest, NumberStyles.Integer, CultureInfo.InvariantCulture, out frames) || frames < 0)
				{
					Console.WriteLine("usage: frames N");
					break;
				}
				// Stops early if the game asks to quit, and "frames 0" steps nothing.
				for (int i = 0; i < frames && !Engine.QuitRequested; i++)
				{
					Engine.Step();
				}
				break;
			}
			case "click":
				Click(rest);
				break;
			case "key":
			{
				KeyCode key;
				// Enum.TryParse also accepts numeric strings such as "999", which are not KeyCode
				// members. IsDefined rejects those, and letter case is ignored.
				if (!Enum.TryParse(rest, true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
				{
					Console.WriteLine("unknown key: " + rest + " (keys: " + string.Join(", ", Enum.GetNames(typeof(KeyCode))) + ")");
					break;
				}
				Engine.PressKey(key);
				Engine.Step();
				break;
			}
			case "type":
				TypeText(rest);
				break;
			case "answer":
				if (Etcetera.OpenAlert == null)
				{
					Console.WriteLine("no alert is open");
				}
				else if (!Etcetera.Answer(rest))
				{
					Console.WriteLine("the alert has no button '" + rest + "': " + Etcetera.OpenAlert);
				}
				break;
			case "show":
				Show();
				break;
			case "pause":
				Engine.Pause(true);
				break;
			case "resume":
				Engine.Pause(false);
				break;
			case "load":
				if (rest.Length == 0)
				{
					Console.WriteLine("usage: load SCENE");
					break;
				}
				Application.LoadLevel(rest);
				Engine.Step();
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("unknown command: " + command + "; " + Help);
				break;
		}
		return true;
	}

	/// <summary>The first active object of that name in the scene.</summary>
	static GameObject FindActive(string name)
	{
		foreach (GameObject go in Engine.Objects)
		{
			// The first match in Engine.Objects order wins, and inactive objects of the same name
			// are skipped.
			if (go.name == name && go.activeInHierarchy)
			{
				return go;
			}
		}
		return null;
	}

	static void Click(string name)
	{
		GameObject go = FindActive(name);
		if (go == null)
		{
			Console.WriteLine("click refused: no active object '" + name + "'");
			return;
		}
		Collider collider = go.GetComponent<Collider>();
		// An object with no collider at all can still be clicked; only a present but disabled
		// collider refuses the click.
		if (collider != null && !collider.enabled)
		{
			Console.WriteLine("click refused: the collider of '" + name + "' is disabled");
			return;
		}
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UICamera)))
		{
			UICamera uiCamera = (UICamera)o;
			// Any enabled UICamera with both mouse and touch turned off refuses every click.
			if (uiCamera.enabled && !uiCamera.useMouse && !uiCamera.useTouch)
			{
				Console.WriteLine("click refused: taps are off (" + uiCamera.name + ")");
				return;
			}
		}
		// DontRequireReceiver lets clicks reach objects that have no OnClick handler without an
		// error.
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Engine.Step();
	}

	static void TypeText(string rest)
	{
		int space = rest.IndexOf(' ');
		string name = space < 0 ? rest : rest.Substring(0, space);
		// Everything after the first space is the text, spaces included, and "type Field" alone
		// sets an empty value. Nothing is stepped afterwards.
		string text = space < 0 ? "" : rest.Substring(space + 1);
		GameObject go = FindActive(name);
		UIInput field = go == null ? null : go.GetComponent<UIInput>();
		if (field == null)
		{
			Console.WriteLine("type refused: no active text field '" + name + "'");
			return;
		}
		field.value = text;
	}

	/// <summary>The scene, each active label, the open alert and, in a race, each racer.</summary>
	static void Show()
	{
		Console.WriteLine("scene: " + Application.loadedLevelName);
		foreach (GameObject go in Engine.Objects)
		{
			if (!go.activeInHierarchy)
			{
				continue;
			}
			foreach (UILabel label in go.GetComponents<UILabel>())
			{
				if (label.enabled)
				{
					// Newlines are printed as \n so each label stays on one output line, and a
					// null text prints as empty.
					Console.WriteLine("  label " + go.name + ": " + (label.text ?? "").Replace("\n", "\\n"));
				}
			}
		}
		if (Etcetera.OpenAlert != null)
		{
			Console.WriteLine("  alert: " + Etcetera.OpenAlert);
		}
		ShowRacers();
	}

	static void ShowRacers()
	{
		HUDManager hud = HUDManager.Instance;
		// The countdown prints only while the HUD instance exists and its counter sprite is active
		// in the hierarchy.
		if (hud != null && hud.m_CounterSprite != null && hud.m_CounterSprite.activeInHierarchy)
		{
			Console.WriteLine("  countdown: " + hud.m_CounterSprite.GetComponent<UISprite>().spriteName);
		}
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(PlatformControllerBase)))
		{
			PlatformControllerBase racer = (PlatformControllerBase)o;
			// A racer that is not a PlayerController is printed with its object name, rank 0 and
			// power None.
			PlayerController pc = racer as PlayerController;
			Vector3 p = racer.transform.position;
			string state = racer.mPlayerMotor == null ? "" : racer.mPlayerMotor.playerState.ToString();
			string power = pc == null || pc.m_CurrentPower == null ? "None" : pc.m_CurrentPower.m_PowerType.ToString();
			// Coordinates and speed are rounded to whole numbers, so 12.6 prints as 13.
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  racer {0} ({1}, {2}): position {3}, state {4}{5}, power {6}, at ({7:0}, {8:0}), speed {9:0}",
				pc == null ? racer.name : pc.m_sPlayerName, racer.m_sCharacterName, racer.tag, pc == null ? 0 : pc.m_iPlayerCurrentRank,
				state, racer.m_bFinishedRace ? " finished" : "", power, p.x, p.y, racer.GetSpeed()));
		}
		int stars = UnityEngine.Object.FindObjectsOfType(typeof(Stars)).Length;
		if (stars > 0)
		{
			Console.WriteLine("  stars on the course: " + stars);
		}
	}
}
