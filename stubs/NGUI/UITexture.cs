// Stand-in for the NGUI plug-in: UITexture, a widget showing a whole texture or material. Draws nothing.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMaterial;

	public Texture mainTexture
	{
		get
		{
			if (mTexture != null) return mTexture;
			return mMaterial != null ? mMaterial.mainTexture : null;
		}
		set { mTexture = value; }
	}

	public Material material
	{
		get { return mMaterial; }
		set { mMaterial = value; }
	}

	public override void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex != null)
		{
			width = tex.width;
			height = tex.height;
		}
	}
}
