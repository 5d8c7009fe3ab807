// Stand-in for the 2D Toolkit (tk2d) plug-in: a text mesh holding its text and colour (draws nothing).
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;

	/// <summary>
	/// The real mesh is rebuilt from text and colour here; the stand-in draws nothing, so there is nothing to rebuild.
	/// </summary>
	public void Commit()
	{
	}
}
