/*
 * Texture flipbook that advances frame by animationSpeed per second, shows the texture at the
 * rounded frame and drifts left. It is destroyed at the last frame or after two seconds.
 */
using UnityEngine;

public class ExplosionPlay : MonoBehaviour {
	
	public Texture[] animationTextures;
	
	public float frame;
	public float animationSpeed;
	
	// Use this for initialization
	void Start () {
		Destroy(gameObject,2);
	}
	
	// Update is called once per frame
	void Update () {
		
		if(frame >= animationTextures.Length-1)
		{
			Destroy(gameObject);
			DestroyImmediate(gameObject);
		}
		else
		{
			transform.Translate(new Vector3(-Time.deltaTime * 3.2f,0,0));
		    renderer.material.mainTexture = animationTextures[Mathf.RoundToInt(frame)];
		    frame += animationSpeed * Time.deltaTime;
		}
	}
}
