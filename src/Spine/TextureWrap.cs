/*
 * Texture wrap modes, with MirroredRepeat at zero and Repeat at two.
 */
namespace Spine {
	public enum TextureWrap {
		MirroredRepeat,
		ClampToEdge,
		Repeat
	}
}
