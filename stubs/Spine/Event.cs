// Stand-in for the Spine runtime: an animation event (only named by src's Timeline interface).
namespace Spine
{
	public class Event
	{
	}
}
