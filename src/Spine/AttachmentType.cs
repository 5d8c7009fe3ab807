/*
 * Attachment kinds with lower-case names, numbered from region at zero upward.
 */
namespace Spine
{
	public enum AttachmentType {
		region,
		boundingbox,
		mesh,
		skinnedmesh
	}
}
