// Stand-in for the NGUI plug-in: UISprite, a widget showing one sprite of an atlas by name. Draws nothing.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	/// <summary>The atlas entry of the current sprite name; null without an atlas.</summary>
	public UISpriteData GetAtlasSprite()
	{
		if (mAtlas == null) return null;
		return mAtlas.GetSprite(mSpriteName);
	}

	public override void MakePixelPerfect()
	{
		UISpriteData sp = GetAtlasSprite();
		if (sp != null)
		{
			width = sp.width;
			height = sp.height;
		}
	}
}
