// Stand-in for the Unity engine: Random, a seeded pseudo-random source with Unity's names and semantics
// (Range(int,int) excludes max, Range(float,float) includes it).
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static int s_Seed = Environment.TickCount;
		private static System.Random s_Random = new System.Random(s_Seed);

		public static float Range(float min, float max)
		{
			return min + (float)s_Random.NextDouble() * (max - min);
		}

		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return s_Random.Next(min, max);
		}
	}
}
