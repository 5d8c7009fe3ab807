/*
 * Shows a power introduction popup. Its button sends PowerIntroOnClose to the optional target,
 * then hides and destroys the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerIntroPopup : MonoBehaviour
{
	public UILabel m_IntroMessage;
	public GameObject m_BreatButton;
	public List<PowerIntroItem> m_Powers;
	public GameObject m_Target;
	
	// Use this for initialization
	void Start ()
	{
		UIEventListener.Get(m_BreatButton).onClick += GreatButtonOnTap;
	}
	
	void GreatButtonOnTap(GameObject go)
	{
		if (m_Target != null)
		{
			m_Target.SendMessage("PowerIntroOnClose");
		}
		gameObject.SetActive(false);
		DestroyObject(gameObject);
	}
}
