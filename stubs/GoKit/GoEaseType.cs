// Stand-in for the GoKit tween library: the easing curves src asks for.
public enum GoEaseType
{
	Linear,
	BounceInOut
}

internal static class GoEasing
{
	/// <summary>
	/// Maps the linear progress t (0..1) through the curve.
	/// </summary>
	public static float Apply(GoEaseType type, float t)
	{
		switch (type)
		{
			case GoEaseType.BounceInOut:
				if (t < 0.5f)
				{
					return (1.0f - BounceOut(1.0f - 2.0f * t)) * 0.5f;
				}
				return BounceOut(2.0f * t - 1.0f) * 0.5f + 0.5f;
			default:
				return t;
		}
	}

	private static float BounceOut(float t)
	{
		const float n = 7.5625f;
		const float d = 2.75f;
		if (t < 1.0f / d)
		{
			return n * t * t;
		}
		if (t < 2.0f / d)
		{
			t -= 1.5f / d;
			return n * t * t + 0.75f;
		}
		if (t < 2.5f / d)
		{
			t -= 2.25f / d;
			return n * t * t + 0.9375f;
		}
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}
}
