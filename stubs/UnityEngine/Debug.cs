// Stand-in for the Unity engine: Debug, writing to the console and to the registered log callbacks.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unity's LogType also has Assert, numbered 1, which this stub leaves out; hence the gap
	/// between Error and Warning.
	/// </summary>
	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Write(message, LogType.Log, "");
		}

		public static void LogWarning(object message)
		{
			Write(message, LogType.Warning, "");
		}

		public static void LogError(object message)
		{
			Write(message, LogType.Error, "");
		}

		public static void LogException(Exception exception)
		{
			Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
		}

		static void Write(object message, LogType type, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Log ? "" : "[" + type + "] ";
			Console.WriteLine(prefix + text);
			if (type == LogType.Exception && stackTrace.Length > 0)
			{
				Console.WriteLine(stackTrace);
			}
			Application.RaiseLog(text, stackTrace, type);
		}
	}
}
