// Stand-in for the NGUI plug-in: UIAnchor, keeps an object at an offset relative to the screen. Holds its offset.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset = Vector2.zero;
}
