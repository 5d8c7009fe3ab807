// Stand-in for the 2D Toolkit (tk2d) plug-in: one sprite of a sprite collection (a name only; nothing is drawn).
using System;

[Serializable]
public class tk2dSpriteDefinition
{
	public string name;

	public tk2dSpriteDefinition()
	{
	}

	public tk2dSpriteDefinition(string spriteName)
	{
		name = spriteName;
	}
}
