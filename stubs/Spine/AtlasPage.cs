// Stand-in for the Spine runtime: a texture page of an atlas (only named by src's TextureLoader interface).
namespace Spine
{
	public class AtlasPage
	{
	}
}
