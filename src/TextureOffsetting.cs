/*
 * Scrolls the material's texture offset along u, or along negative v when upwords is set. TurnOn
 * restarts from zero at 0.3 per second and enables the collider. TurnOff sets the offset to 0.5 at
 * 0.002 per second and disables the collider, so Update winds the offset back to zero over 250
 * seconds.
 */
using UnityEngine;

public class TextureOffsetting : MonoBehaviour {
	
	public float scrollSpeed = 0.0F;
	public float offset = 0.0F;
	public bool on = true;
	
	public bool upwords = false;
	
	
	Material _material;

	// Use this for initialization
	void Awake () {
		_material = renderer.material;
		
		if (on) {
		} else {
			TurnOff();
		}
		
		
	}
	
	// Update is called once per frame
	void Update () {
		float delat = scrollSpeed * Time.deltaTime;
		
		if (on) {
			offset += delat;
			if (upwords) {
				_material.mainTextureOffset = new Vector2 (0.0f, -offset);
			} else {
				_material.mainTextureOffset = new Vector2 (offset, 0.0f);
			}
		} else if (!on && offset > 0.0f) {
			offset = Mathf.Max (0.0f, offset - delat);
			_material.mainTextureOffset = upwords ? new Vector2 (0.0f, -offset) : new Vector2 (offset, 0.0f);
		}
	}
	
	public void TurnOn () {
		on = true;
		offset = 0.0f;
		scrollSpeed = 0.3f;
		
		_material.mainTextureOffset = new Vector2 (0.0f, 0.5f);
		collider.enabled = true;
	}
	
	public void TurnOff () {
		on = false;
		offset = 0.5f;
		scrollSpeed = 0.002f;
		
		
		_material.mainTextureOffset = new Vector2 (0.5f, 0.5f);
		collider.enabled = false;
	}
}
