/*
 * Component that also runs in edit mode and holds a tile's sprite index.
 */
using UnityEngine;


[ExecuteInEditMode()]
public class PlatformTile : MonoBehaviour {
	
	public int m_TileSprite;
}
