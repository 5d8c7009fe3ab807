// Stand-in for the 2D Toolkit (tk2d) plug-in: the editor-side sprite collection, only referenced as a field type.
using UnityEngine;

public class tk2dSpriteCollection : MonoBehaviour
{
}
