// Runs the start (host) as a child process with typed commands, as a person would, and returns what it printed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

public static class StartRunner
{
	/// <summary>A fresh, empty folder for the game's saved data.</summary>
	public static string NewDataDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>Runs the start with the given command lines in dataDir (a fresh one when null); returns its output.</summary>
	public static string Run(string dataDir, params string[] commands)
	{
		return Run(dataDir, (IDictionary<string, string>)null, commands);
	}

	/// <summary>Runs the start as Run does, with the given environment variables set for it alone.</summary>
	public static string Run(string dataDir, IDictionary<string, string> environment, params string[] commands)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"");
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.RedirectStandardError = true;
		info.UseShellExecute = false;
		info.WorkingDirectory = AppContext.BaseDirectory;
		info.Environment["GAME_DATA_DIR"] = dataDir ?? NewDataDir();
		foreach (KeyValuePair<string, string> variable in environment ?? new Dictionary<string, string>())
		{
			info.Environment[variable.Key] = variable.Value;
		}
		using (Process process = Process.Start(info))
		{
			var error = process.StandardError.ReadToEndAsync();
			var output = process.StandardOutput.ReadToEndAsync();
			foreach (string command in commands)
			{
				process.StandardInput.WriteLine(command);
			}
			process.StandardInput.Close();
			if (!process.WaitForExit(180000))
			{
				process.Kill(true);
				throw new TimeoutException("the start did not end: " + output.Result);
			}
			return output.Result + error.Result;
		}
	}

	/// <summary>
	/// A fresh data folder holding the progress of a player who finished the tutorial and its race earlier (saved
	/// and hashed as the game saves it), sound and music on, with the given energy and gems.
	/// </summary>
	public static string ReturningPlayer(int energy, int gems)
	{
		string dir = NewDataDir();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		UnityEngine.Engine.Reset();
		PlayerProfile.Refresh();
		new UnityEngine.GameObject("FlurrySessionManager").AddComponent<FlurrySessionManager>();
		PlayerProfile.Initialize();
		Settings.IsBackgroundMusicOn = true;
		Settings.IsSoundFxOn = true;
		LocalStorage.Instance.SetInt(FirstTimeTutorialScript.CURRENT_TUTORIAL_KEY, -1);
		LocalStorage.Instance.SetBool("is_tutorial_race_played", true);
		PlayerProfile.CurrentEnergyPoints = energy;
		PlayerProfile.CurrentGems = gems;
		LocalStorage.Instance.SaveWithHash();
		return dir;
	}

	/// <summary>What each "show" of a run printed, in order.</summary>
	public static List<string> Shows(string output)
	{
		List<string> shows = new List<string>();
		string[] parts = output.Split("> show\n");
		for (int i = 1; i < parts.Length; i++)
		{
			int next = parts[i].IndexOf("\n> ", StringComparison.Ordinal);
			shows.Add(next < 0 ? parts[i] : parts[i].Substring(0, next));
		}
		return shows;
	}

	/// <summary>The saved value of a key in a data folder, null when it is not saved.</summary>
	public static string Saved(string dataDir, string key)
	{
		foreach (string line in Saved(dataDir).Split('\n'))
		{
			string[] fields = line.Split('\t');
			if (fields.Length == 3 && fields[1] == key)
			{
				return fields[2];
			}
		}
		return null;
	}

	/// <summary>The saved PlayerPrefs of a data folder, as text.</summary>
	public static string Saved(string dataDir)
	{
		string text = "";
		foreach (string file in Directory.GetFiles(dataDir))
		{
			text += File.ReadAllText(file);
		}
		return text;
	}
}
