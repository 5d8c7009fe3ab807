// Stand-in for the Unity engine: Mathf, plain float maths with Unity's names and semantics.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static readonly float Epsilon = float.Epsilon;
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
		public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (Math.Abs(target - current) <= maxDelta) return target;
			return current + Sign(target - current) * maxDelta;
		}
		// Equal to within a millionth of the larger value (and always when both are zero).
		public static bool Approximately(float a, float b)
		{
			float scale = Math.Max(Math.Abs(a), Math.Abs(b));
			return Math.Abs(b - a) <= 1e-6f * scale;
		}

		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
		}
		// A critically damped spring toward target that takes about smoothTime to get there; the distance
		// it may cover is limited by maxSpeed, and it stops at the target rather than overshooting it.
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			if (deltaTime <= 0f) return current;
			smoothTime = Max(0.0001f, smoothTime);
			float k = 2f / smoothTime;
			float limit = maxSpeed * smoothTime;
			float offset = Clamp(current - target, -limit, limit);
			float decay = (float)Math.Exp(-k * deltaTime);
			float drive = (currentVelocity + k * offset) * deltaTime;
			float next = target + (offset + drive) * decay;
			currentVelocity = (currentVelocity - k * drive) * decay;
			if ((current < target && next > target) || (current > target && next < target))
			{
				next = target;
				currentVelocity = 0f;
			}
			return next;
		}
	}
}
