// Stand-in for the Unity engine: Random, a seeded pseudo-random source with Unity's names and semantics
// (Range(int,int) excludes max, Range(float,float) includes it).
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static int s_Seed = Environment.TickCount;
		private static System.Random s_Random = new System.Random(s_Seed);

		public static int seed
		{
			get { return s_Seed; }
			set
			{
				s_Seed = value;
				s_Random = new System.Random(value);
			}
		}

		public static float value { get { return (float)s_Random.NextDouble(); } }

		public static float Range(float min, float max)
		{
			return min + (float)s_Random.NextDouble() * (max - min);
		}

		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return s_Random.Next(min, max);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = s_Random.NextDouble() * Math.PI * 2.0;
				double radius = Math.Sqrt(s_Random.NextDouble());
				return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				double zc = s_Random.NextDouble() * 2.0 - 1.0;
				double angle = s_Random.NextDouble() * Math.PI * 2.0;
				double r = Math.Sqrt(1.0 - zc * zc);
				return new Vector3((float)(Math.Cos(angle) * r), (float)(Math.Sin(angle) * r), (float)zc);
			}
		}

		public static Vector3 insideUnitSphere
		{
			get { return onUnitSphere * (float)Math.Pow(s_Random.NextDouble(), 1.0 / 3.0); }
		}

		public static Quaternion rotation
		{
			get { return Quaternion.AngleAxis(Range(0f, 360f), onUnitSphere); }
		}
	}
}
