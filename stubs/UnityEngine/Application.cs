// Stand-in for the Unity engine: Application (a desktop player: scenes, data folders, log callback, OpenURL/Quit print).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static LogCallback s_LogCallback;
		static bool s_InLogCallback;

		public static bool isPlaying { get { return true; } }

		/// <summary>False: purchase and licence checks stay in force.</summary>
		public static bool isEditor { get { return false; } }

		public static bool isWebPlayer { get { return false; } }

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static int targetFrameRate { get; set; }

		/// <summary>The folder named by GAME_DATA_DIR, else save/ under the working folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
				{
					dir = Path.Combine(Directory.GetCurrentDirectory(), "save");
				}
				dir = Path.GetFullPath(dir);
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static string temporaryCachePath
		{
			get
			{
				string dir = Path.Combine(persistentDataPath, "cache");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static string loadedLevelName { get { return Engine.s_LoadedLevelName; } }

		/// <summary>As in the engine, the load happens at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			Engine.QueueSceneLoad(name);
		}

		/// <summary>The load happens at the start of the next frame; the operation is done then.</summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			return Engine.QueueSceneLoad(name);
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("[Application] OpenURL " + url);
		}

		public static void Quit()
		{
			Console.WriteLine("[Application] Quit");
			Engine.QuitRequested = true;
		}

		public static void RegisterLogCallback(LogCallback handler)
		{
			s_LogCallback = handler;
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback cb = s_LogCallback;
			if (cb == null || s_InLogCallback)
			{
				return;
			}
			s_InLogCallback = true;
			try
			{
				cb(condition, stackTrace, type);
			}
			catch (Exception e)
			{
				Console.WriteLine("[Exception] in log callback: " + e.Message);
			}
			finally
			{
				s_InLogCallback = false;
			}
		}

		internal static void Reset()
		{
			s_LogCallback = null;
			targetFrameRate = 0;
		}
	}
}
