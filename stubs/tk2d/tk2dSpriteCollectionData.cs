// Stand-in for the 2D Toolkit (tk2d) plug-in: a sprite collection, a placeholder asset holding sprite names.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	/// <summary>
	/// Index of the sprite with this name, -1 when the collection holds none.
	/// </summary>
	public int GetSpriteIdByName(string spriteName)
	{
		if (spriteDefinitions == null)
		{
			return -1;
		}
		for (int i = 0; i < spriteDefinitions.Length; i++)
		{
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == spriteName)
			{
				return i;
			}
		}
		return -1;
	}

	internal tk2dSpriteDefinition GetDefinition(int spriteId)
	{
		if (spriteDefinitions == null || spriteId < 0 || spriteId >= spriteDefinitions.Length)
		{
			return null;
		}
		return spriteDefinitions[spriteId];
	}
}
