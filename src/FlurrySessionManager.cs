/*
 * Wraps Flurry analytics for Android. Each logging and session method calls FlurryAndroid only
 * when running on Android and does nothing on other platforms. A static flag records whether the
 * most recent Android session call started or ended a session.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlurrySessionManager : MonoBehaviour, IFlurry {
	public static FlurrySessionManager instance;
	
	public string m_iPhoneAppKey;
	public string m_AndroidAppKey;
	
	public string m_iPhoneAppID;
    public string m_AndroidAppID;
    
    
    private static bool m_FlurrySessionEnded;
	
	void Awake () 
	{
		// The static field holds the most recently awakened instance, and the object is not
		// destroyed on scene loads.
		instance = this;
		DontDestroyOnLoad (this.gameObject);
	}
	
	public void LogEvent (string eventName, Dictionary<string, string> param) {
		
		if(Application.platform == RuntimePlatform.Android) {
			FlurryAndroid.logEvent (eventName, param);
		}
	}
	
	public void FlurryStartSession(string apiKey) {
		if(Application.platform == RuntimePlatform.Android) {
			// The second onStartSession argument is true only when Settings.AdProvider equals
			// "Flurry". The remaining flags are always false.
			if (Settings.AdProvider == "Flurry") {
				FlurryAndroid.onStartSession(apiKey,true, false, false);
			} else {
				FlurryAndroid.onStartSession(apiKey,false, false, false);
			}
			m_FlurrySessionEnded = false;
		}
	}
    
    public void FlurryStartSession()
    {
		// Proceeds unless both keys equal string.Empty, yet only the Android key is passed. A set
		// iPhone key alone therefore still starts a session with m_AndroidAppKey.
		if (m_iPhoneAppKey != string.Empty || m_AndroidAppKey != string.Empty)
		{
			if(Application.platform == RuntimePlatform.Android) {
				FlurryAndroid.onStartSession(m_AndroidAppKey,false, false, false);
				m_FlurrySessionEnded = false;
			}
		}
    }
	
	/// <summary>
	/// Because this is static, it reflects the latest start or end call from any instance. It stays
	/// false until FlurryEndSession runs on Android.
	/// </summary>
	public static bool FlurrySessionEnded
	{
		get { return m_FlurrySessionEnded; }
	}
	
	public void LogEvent(string eventName)
	{
		if(Application.platform == RuntimePlatform.Android) {
			FlurryAndroid.logEvent(eventName);
		}
	}
    
    
	 public void FlurryEndSession()
	 {
		if(Application.platform == RuntimePlatform.Android) {
			FlurryAndroid.onEndSession();
			m_FlurrySessionEnded = true;
		}
	 }
}
