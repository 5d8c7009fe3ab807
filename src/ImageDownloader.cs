using UnityEngine;
using System;
using System.Collections;
using System.IO;

public class ImageDownloader : MonoBehaviour{
	
	public UITexture sprite;
	
	private CoroutinerInstance coroutiner;
	
	void Start()	{
		sprite = GetComponent<UITexture>();
		coroutiner = null;
	}
	
	public void ShowImageFromURL(string url)
	{
		coroutiner = Coroutiner.StartCoroutine(LoadImage(url));
	}
	
	public IEnumerator LoadImage(string imageUrl){
		
		bool cached = false;
		
		String cachedFileName = Util.SHA1Encode(imageUrl);
		
		string cachedFilePath = Application.temporaryCachePath+"/"+cachedFileName;
		
		Util.Log("[ImageDownloader] Cached Path - "+cachedFilePath);
		
		if (System.IO.File.Exists(cachedFilePath))
		{
			cached = true;
			imageUrl = string.Format("file://{0}",cachedFilePath);
			Util.Log("[ImageDownloader] Found Cached Image - "+imageUrl);
		}
		
		WWW loader = new WWW(imageUrl);
		yield return loader;
		
		Texture2D texture = loader.texture;
		
		// Only fresh downloads with no error are written, so a cached read is never rewritten and
		// a failed request leaves no file behind.
		if (!cached && string.IsNullOrEmpty(loader.error))
		{
		    File.WriteAllBytes(cachedFilePath, loader.bytes);
		}
		
		
		Shader shader = Shader.Find("Unlit/Transparent Colored");
		if (sprite != null && shader != null && texture != null)
		{
			Material material = new Material (shader);
			material.mainTexture = texture;
			
		  	sprite.material = material;
			sprite.color = Color.white;
		
		}
	}
	void OnDisable()
	{
		StopAllCoroutines();
	
		if(coroutiner != null)
		{
			coroutiner.StopAllCoroutines();
		}
	}
}
