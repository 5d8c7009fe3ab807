/*
 * Declares an analytics category enum and static logging entry points. Every method body is empty,
 * so each call returns without recording anything.
 */
using System.Collections.Generic;

public class GAEvents
{
		#region GA ENUMS
		/// <summary>
		/// Categories passed as the first argument to each LogEvent overload, for example Ads by
		/// the ads manager.
		/// </summary>
		public enum GAEventType
		{
				Ads,
				Gameplay,
				Social,
				Navigation,
				Shop,
				Progression,
				Design,
				Error,
				User,
				OptionalLogin
		}

		#endregion


		public static void LogSceneChange(string sceneName)
		{
		}
	
		public static void LogEvent (GAEventType type, string name)
		{
		}
	
		public static void LogEvent (GAEventType type, 
	                             string name, 
	                             Dictionary<string, string> events)
		{
		}

		/// <summary>
		/// The format and parameter arguments are accepted but, like all arguments here, go unused
		/// by the empty body.
		/// </summary>
		public static void LogEvent (GAEventType type, 
	                             string format,
	                             string parameter,
	                             Dictionary<string, string> events)
		{
		}
	
		public static void LogEvent (GAEventType type,  
	                             string format,
	                             string parameter1,
	                             string parameter2,
	                             Dictionary<string, string> events)
		{
		}
	
		/// <summary>
		/// Takes a StoreItem but has no effect, like the other methods.
		/// </summary>
		public static void LogTransaction (StoreItem item)
		{
		}
	
}
