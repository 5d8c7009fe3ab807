// Stand-in for the NGUI plug-in: UIWidget, the base of the drawn interface elements. It holds colour, alpha and size and draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value < 0 ? 0 : value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value < 0 ? 0 : value; }
	}

	public Transform cachedTransform { get { return transform; } }

	/// <summary>Size of the widget's rectangle in its own local space (centred on its transform).</summary>
	internal virtual Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	/// <summary>Gives the widget the native size of what it shows.</summary>
	public virtual void MakePixelPerfect()
	{
	}
}
