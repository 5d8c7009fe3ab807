/*
 * Shows the background's loading display as soon as the splash scene starts.
 */
using UnityEngine;

public class SplashScript : MonoBehaviour {

	public BackgroundTextureScript m_Background;
	
	void Start()
	{
		m_Background.ShowLoading();
	}
}
