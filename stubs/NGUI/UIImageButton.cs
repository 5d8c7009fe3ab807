// Stand-in for the NGUI plug-in: UIImageButton, a button naming the sprite of each of its states. Holds the names.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
}
