// Stand-in for the HOTween tween library: the easing curves src asks for.
namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseOutQuart
	}

	internal static class Easing
	{
		/// <summary>
		/// Maps the linear progress t (0..1) through the curve.
		/// </summary>
		public static float Apply(EaseType type, float t)
		{
			switch (type)
			{
				case EaseType.EaseOutQuart:
					float u = 1.0f - t;
					return 1.0f - u * u * u * u;
				default:
					return t;
			}
		}
	}
}
