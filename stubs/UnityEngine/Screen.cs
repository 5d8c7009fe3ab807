// Stand-in for the Unity engine: Screen (a fixed 1280x800 window) and SystemInfo (fixed local device values).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 800; } }
		public static float dpi { get { return 96f; } }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "local-device-0001"; } }
		public static string deviceModel { get { return "Desktop PC"; } }
	}
}
