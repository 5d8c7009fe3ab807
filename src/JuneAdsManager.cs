/*
 * Shows a single image advertisement. On start it requests an ad list over HTTP with the platform
 * and device model, then picks the entry at Settings.AdId. It loads that entry's image from cache
 * or the network and shows it on a UITexture along with the ad, background and close button.
 * Clicking the ad advances Settings.AdId, logs analytics and opens the entry's url in a web view,
 * while closing logs and hides. Disabling stops coroutines both here and on the Coroutiner
 * instance.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using SimpleJson;

public class JuneAdsManager : MonoBehaviour
{
		string _AdSettingsUrl = "http://adnet.example/tinyrunseasonsads/getads?";
		private string _Platform {
				get {
						// Always reports android, so requests carry pl=android whatever the
						// running platform.
						return "android";
				}
		} 
		private string _Device {
				get {
						return SystemInfo.deviceModel;
				}
		}

		public GameObject m_CloseButton;
		public GameObject m_AdObject;
		public GameObject m_Bg;
		private string _RedirectUrl;
		private string _AdId;

		public UITexture sprite;
		void Awake ()
		{

		}

		void Start ()
		{
				try {

						Util.Log ("[JuneAdsManager] Start");
						coroutiner = null;
						UIEventListener.Get (m_CloseButton).onClick += OnCloseClicked;
						UIEventListener.Get (m_AdObject).onClick += OnAdClicked;
			
						// Example: with device model M, the request is the base URL followed by
						// pl=android&dev=M.
						string reqStr = string.Format ("{0}pl={1}&dev={2}", _AdSettingsUrl, _Platform, _Device);
			
						Coroutiner.StartCoroutine (JuneAPI.SendGETRequestCustomUrl (reqStr, (string responseStr) => {
								Util.Log ("[JuneAdsManager] FetchAd Response - " + responseStr);
								object responseObj;
								// If any step below fails, this object is deactivated instead of
								// showing an ad. Failing steps are an empty or unparsable body, no
								// ads key, an empty list, or an entry that is not an object.
								if (!string.IsNullOrEmpty (responseStr) && SimpleJson.SimpleJson.TryDeserializeObject (responseStr, out responseObj)) {
										IDictionary<string, object> responseDict = responseObj as IDictionary<string, object>;
										if (responseDict is IDictionary<string, object> && responseDict.ContainsKey ("ads")) {
												//get placements 
												JsonArray placements = (JsonArray)responseDict ["ads"];
												if (placements != null && placements.Count > 0) {
														// Wraps the stored index. With 3 ads and
														// Settings.AdId 3, index 0 is used and saved back.
														if (Settings.AdId >= placements.Count) {
																Settings.AdId = 0;
														}
														IDictionary<string, object> placement = placements [Settings.AdId] as IDictionary<string, object>;
														if (placement is IDictionary<string, object>) {
																string imageUrl = placement ["img"].ToString ();
																_RedirectUrl = placement ["url"].ToString ();
																_AdId = placement ["id"].ToString ();
																ShowImageFromURL (imageUrl);
														} else {
																this.gameObject.SetActive (false);
														}
												} else {
														this.gameObject.SetActive (false);
												}
										} else {
												this.gameObject.SetActive (false);
										}
								} else {
										this.gameObject.SetActive (false);
								}
						}));
				} catch (System.Exception) {
						// An exception thrown while the listeners or the request are set up hides
						// the ad instead of propagating.
						this.gameObject.SetActive (false);
				}
		}
	
		public void OnCloseClicked (GameObject go)
		{
				GameEvents.LogEvent ("Ad-Closed", new Dictionary<string, string> () { { "AI", _AdId } });//Analytics
				GAEvents.LogEvent (GAEvents.GAEventType.Ads, "Ad-Closed", new Dictionary<string, string> () { { "AI", _AdId } });//Analytics
				this.gameObject.SetActive (false);
		}

		public void OnAdClicked (GameObject go)
		{
				// Advancing the index makes the next fetch pick the following entry, which wraps
				// to 0 through the check in Start.
				Settings.AdId++;
				GameEvents.LogEvent ("Ad-Clicked", new Dictionary<string, string> () { { "AI", _AdId } });//Analytics
				GAEvents.LogEvent (GAEvents.GAEventType.Ads, "Ad-Clicked", new Dictionary<string, string> () { { "AI", _AdId } });//Analytics
				Etcetera.ShowWebView (_RedirectUrl);
				this.gameObject.SetActive (false);
		}
		
		public void ShowImageFromURL (string url)
		{
				// Runs on the Coroutiner rather than this component. The handle is kept so
				// OnDisable can stop it.
				coroutiner = Coroutiner.StartCoroutine (LoadImage (url));
		}
	
		CoroutinerInstance coroutiner;

		public IEnumerator LoadImage (string imageUrl)
		{
				bool cached = false;
				// The cache file is named from Util.SHA1Encode of the image URL and placed under
				// the temporary cache path.
				string cachedFileName = Util.SHA1Encode (imageUrl);
				string cachedFilePath = Application.temporaryCachePath + "/" + cachedFileName;
				Util.Log ("[JuneAdsManager] Cached Path - " + cachedFilePath);
				if (File.Exists (cachedFilePath)) {
						cached = true;
						imageUrl = string.Format ("file://{0}", cachedFilePath);
						Util.Log ("[JuneAdsManager] Found Cached Image - " + imageUrl);
				} else {
						this.gameObject.SetActive (false);
			
				}
		
		
				WWW loader = new WWW (imageUrl);
			
				yield return loader;
			
				Texture2D texture = loader.texture;
			
				// Only fresh downloads without an error are written to the cache; loads from the
				// cache are not rewritten.
				if (!cached && string.IsNullOrEmpty (loader.error)) {
						File.WriteAllBytes (cachedFilePath, loader.bytes);
				}
		
				Shader shader = Shader.Find ("Unlit/Transparent Colored");
				// Nothing is shown unless the sprite, the shader and the texture all exist. When
				// they do, a new material holding the texture goes to the sprite and the ad parts
				// are activated.
				if (sprite != null && shader != null && texture != null) {
						Material material = new Material (shader);
						material.mainTexture = texture;
						sprite.material = material;
						sprite.color = Color.white;
						sprite.MakePixelPerfect ();
						m_AdObject.SetActive (true);
						m_Bg.SetActive (true);
						m_CloseButton.SetActive (true);
						// Ad-Shown is logged only if this object is active in the hierarchy at
						// that moment.
						if (this.gameObject.activeInHierarchy) {
								GameEvents.LogEvent ("Ad-Shown", new Dictionary<string, string> () { { "AI", _AdId } });//Analytics
								GAEvents.LogEvent (GAEvents.GAEventType.Ads, "Ad-Shown", new Dictionary<string, string> () { { "AI", _AdId } });//Analytics
						}
				}
		}

		void OnDisable ()
		{
				// Both stops are needed, because StopAllCoroutines here does not reach LoadImage,
				// which runs on the Coroutiner.
				StopAllCoroutines ();
				if (coroutiner != null)
						coroutiner.StopAllCoroutines ();
		}

}
