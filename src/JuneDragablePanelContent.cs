/*
 * Holds a list item's sprites and forwards taps: if m_bAddUIEventListener is set when Start runs,
 * NGUI clicks call OnClickListener. That listener is read at click time, so Populate can assign it
 * after instantiation.
 */
using UnityEngine;
using System;

public class JuneDragablePanelContent : MonoBehaviour 
{
	public UISprite m_ButtonBg;
	public UISprite m_Tick;
	
	public bool m_bAddUIEventListener;
	public string m_sMethodToCalled;
	public GameObject m_ListenerObject;
	public Action<GameObject> OnClickListener;
	
	public string m_sContent;
	
	private void Start() {
		if(m_bAddUIEventListener) {
			UIEventListener.Get(this.gameObject).onClick += OnThisClick;	
		}
		GetDragablePanel();
	}
	
	private void OnThisClick(GameObject go) {
		if(OnClickListener != null) {
			OnClickListener(go);
		}
	}
	
	public void InitObject() {
		
		// if needs to be enabled
		string[] info = null;
		if(info != null && Util.Contains(info, m_sContent)) {
			m_Tick.enabled = true;
		} else {
            m_Tick.enabled = false;		
		}
		
		// Sets the background to 60 percent of its pixel-perfect size, e.g. 100 by 40 becomes 60
		// by 24.
		m_ButtonBg.MakePixelPerfect();
		m_ButtonBg.cachedTransform.localScale *= 0.6f;
	}

    public void GetDragablePanel () {

    }
}
