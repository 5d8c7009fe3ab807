// Stand-in for the Spine runtime: the skeleton of an animated figure, holding its tint (nothing is drawn).
namespace Spine
{
	public class Skeleton
	{
		public float r = 1.0f;
		public float g = 1.0f;
		public float b = 1.0f;
	}
}
