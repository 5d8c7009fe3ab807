// Stand-in for the 2D Toolkit (tk2d) plug-in: a sprite holding its collection, sprite id, colour and flip (draws nothing).
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;
	public int spriteId;
	public Color color = Color.white;
	public bool FlipX;

	/// <summary>
	/// The definition of the current sprite id in the current collection, null when there is none.
	/// </summary>
	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			return Collection == null ? null : Collection.GetDefinition(spriteId);
		}
	}

	/// <summary>
	/// Id of the named sprite in this sprite's collection, -1 when it is missing.
	/// </summary>
	public int GetSpriteIdByName(string spriteName)
	{
		return Collection == null ? -1 : Collection.GetSpriteIdByName(spriteName);
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		Collection = newCollection;
		spriteId = newSpriteId;
	}
}
