/*
 * Shows one time-selected cell of a sprite-sheet grid by setting the material's texture offset and
 * scale.
 */
using UnityEngine;

public class AniSprite : MonoBehaviour
{
	public void AnimateSprite(int columnSize, int rowSize, int colFrameStart, int rowFrameStart, int totalFrames, int framesPerSecond)
	{
		int index = (int)(Time.time * framesPerSecond);
		
		index = index % totalFrames;
		
		Vector2 size = new Vector2(1.0f / columnSize, 1.0f / rowSize);
		
		float uIndex = index % columnSize;
		// Integer division gives the row; e.g. index 5 with 4 columns is column 1, row 1.
		float vIndex = index / columnSize;
		
		Vector2 offset = new Vector2((uIndex + colFrameStart) * size.x, 1.0f - size.y - (vIndex + rowFrameStart ) * size.y);
		
		renderer.material.mainTextureOffset = offset;
		renderer.material.mainTextureScale = size;
	}
}
