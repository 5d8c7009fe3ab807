// Runs the start (host) as a child process with typed commands, as a person would, and returns what it printed.
using System;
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
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"");
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.RedirectStandardError = true;
		info.UseShellExecute = false;
		info.WorkingDirectory = AppContext.BaseDirectory;
		info.Environment["GAME_DATA_DIR"] = dataDir ?? NewDataDir();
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
