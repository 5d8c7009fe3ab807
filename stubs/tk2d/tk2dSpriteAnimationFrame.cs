// Stand-in for the 2D Toolkit (tk2d) plug-in: one frame of an animation clip (a sprite of a collection).
using System;

[Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
}
