// Stand-in for the NGUI plug-in: UIAtlas, a sprite atlas asset. It lists sprite entries; there is no texture.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public List<UISpriteData> spriteList
	{
		get { return mSprites; }
		set { mSprites = value; }
	}

	/// <summary>
	/// The entry with that name. A blank placeholder atlas (one that lists no sprites) answers every
	/// name with a blank 1x1 entry; an atlas that lists sprites answers null for a name it lacks.
	/// </summary>
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		for (int i = 0; i < mSprites.Count; ++i)
		{
			if (mSprites[i] != null && mSprites[i].name == name) return mSprites[i];
		}
		if (mSprites.Count == 0)
		{
			UISpriteData blank = new UISpriteData();
			blank.name = name;
			blank.width = 1;
			blank.height = 1;
			return blank;
		}
		return null;
	}
}
