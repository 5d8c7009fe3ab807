// Stand-in for the NGUI plug-in: UISpriteData, one sprite entry of an atlas.
using System;

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int width = 0;
	public int height = 0;
}
