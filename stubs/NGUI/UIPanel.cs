// Stand-in for the NGUI plug-in: UIPanel, the container that orders and clips widgets. Holds depth and
// the clip rectangle; draws nothing.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] int mDepth = 0;
	[SerializeField] Vector4 mClipRange = Vector4.zero;

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	/// <summary>Clip rectangle in the panel's space: x, y centre, z, w size (zero size: the whole screen).</summary>
	public Vector4 clipRange
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	/// <summary>
	/// The offset that brings content spanning min..max inside the clip area. Content larger than the
	/// area only has to cover it.
	/// </summary>
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		float sizeX = mClipRange.z > 0f ? mClipRange.z : Screen.width;
		float sizeY = mClipRange.w > 0f ? mClipRange.w : Screen.height;
		float x = Constrain(min.x, max.x, mClipRange.x - sizeX * 0.5f, mClipRange.x + sizeX * 0.5f);
		float y = Constrain(min.y, max.y, mClipRange.y - sizeY * 0.5f, mClipRange.y + sizeY * 0.5f);
		return new Vector3(x, y, 0f);
	}

	static float Constrain(float minRect, float maxRect, float minArea, float maxArea)
	{
		float offset = 0f;
		if (maxRect - minRect <= maxArea - minArea)
		{
			// Content fits: keep it inside the area.
			if (minRect < minArea) offset += minArea - minRect;
			if (maxRect > maxArea) offset -= maxRect - maxArea;
		}
		else
		{
			// Content is larger: keep the area covered.
			if (minRect > minArea) offset += minArea - minRect;
			if (maxRect < maxArea) offset += maxArea - maxRect;
		}
		return offset;
	}
}
