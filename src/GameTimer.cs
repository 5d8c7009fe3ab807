/*
 * Measures race time in seconds: Awake records a base time and subscribes to the "StartTimer"
 * message, and once started FixedUpdate keeps m_fRestSeconds as the seconds since StartTimer.
 */
using UnityEngine;

public class GameTimer : MonoBehaviour {

	float m_fStartTime;
	float m_fRestSeconds;
	bool m_bStartCountDown;
	float countDownSeconds;
	public static GameTimer instance;
	public float m_fDecimalValue;
	public float m_fPlayerTime;
	private int n= 2,m= 3;
	string m_sCurrentTimeString = "00:00";
	
	// Use this for initialization
	void Awake () {
		m_fStartTime = Time.time;
		instance = this ;
		m_fPlayerTime = 0.0f;
		Messenger.AddListener<GameObject>("StartTimer", new Callback<GameObject>(StartTimer));
	}

	void FixedUpdate ()
	{
		if(m_bStartCountDown)
		{
			float m_fTime = Time.time - m_fStartTime;
			// Example: base 2, StartTimer at 5 gives countDownSeconds 3; at time 9 this yields
			// (9-2)-3 = 4.
			m_fRestSeconds = m_fTime - countDownSeconds;
		}
	}

	public string GetCurrentTimeString()
	{
		return string.Format("{0}",System.Math.Round (m_fRestSeconds,2));
	}
	public float GetFloatValueTime()
	{
		return m_fRestSeconds;
	}	

	public string ConvertTimeToString(float time)
	{
		return string.Format("{0}",System.Math.Round (time ,2));
	}
	public void StartTimer(GameObject go)
	{
		m_bStartCountDown = true;
		countDownSeconds = Time.time - m_fStartTime;
	}
	public void TakePlayeTimeSnapShot()
	{
		// Freezes the current elapsed time as the player's result.
		m_fPlayerTime = m_fRestSeconds;
	}
	public string GetPlayerTimeString()
	{
		return string.Format("{0}",System.Math.Round (m_fPlayerTime ,2));	
	}
}
