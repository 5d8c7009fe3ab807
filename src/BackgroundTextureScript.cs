/*
 * Hides a loading group at start. ShowLoading reveals it, shows a random message at once, and then
 * shows a new one every m_MessageChangeInterval seconds.
 */
using UnityEngine;

public class BackgroundTextureScript : MonoBehaviour 
{
/////member variables for class/////
	public GameObject	m_LoadingGroup;
	public float		m_MessageChangeInterval;
	public string[]		m_sMesseges;
	public UILabel		m_LoadingMessage;
	
/////public methods for class/////
	// Use this for initialization
	void Start ()
	{
		m_LoadingGroup.SetActive(false);
	}
	public void ShowLoading()
	{
		m_LoadingGroup.SetActive(true);
		ChangeMessage();
		InvokeRepeating("ChangeMessage",m_MessageChangeInterval,m_MessageChangeInterval);
	}
	void ChangeMessage()
	{
		// The seed is the current millisecond (0–999), so calls in the same millisecond pick the
		// same message.
		System.Random prng = new System.Random(System.DateTime.Now.Millisecond);
		int nRandomNumber = prng.Next(0,m_sMesseges.Length);
		m_LoadingMessage.text = m_sMesseges[nRandomNumber];
	}
}
