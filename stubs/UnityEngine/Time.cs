// Stand-in for the Unity engine: Time, advanced by Engine.Step in fixed frames of 1/30 s.
namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameSeconds = 1f / 30f;

		static float s_TimeScale = 1f;
		static float s_FixedDeltaTime = FrameSeconds;
		internal static float s_Time;
		internal static float s_DeltaTime;
		internal static float s_RealTime;
		internal static int s_FrameCount;
		internal static bool s_InFixedStep;

		/// <summary>Game time in seconds since the start; follows timeScale.</summary>
		public static float time { get { return s_Time; } }

		/// <summary>Scaled frame time; inside FixedUpdate the fixed step.</summary>
		public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = value; }
		}

		public static float realtimeSinceStartup { get { return s_RealTime; } }

		public static int frameCount { get { return s_FrameCount; } }

		internal static void Reset()
		{
			s_TimeScale = 1f;
			s_FixedDeltaTime = FrameSeconds;
			s_Time = 0f;
			s_DeltaTime = 0f;
			s_RealTime = 0f;
			s_FrameCount = 0;
			s_InFixedStep = false;
		}
	}
}
