/*
 * Scales and moves listed widgets by the ratio of screen size to a base resolution, once. This
 * happens on the first frame where either widget list is non-empty. Start sets the base to
 * 1280x800 on Android and 1024x768 on iPhone, and other platforms keep the inspector values.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResolutionIndependence : MonoBehaviour {
	#region Inspector Fields
	public float m_fBaseWidth;
	public float m_fBaseHeight;
	public List<Transform> m_BgTextureList;
	private bool m_bUpdatedPositions;
	public List<Transform> m_ScalableWidgetList;
	public List<Transform> m_PositionWidgetList;
	#endregion
	
	#region Unity Methods
	void Start () {
		if (Application.platform==RuntimePlatform.Android)
		{
			m_fBaseWidth = 1280;
			m_fBaseHeight = 800;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			m_fBaseWidth = 1024;
			m_fBaseHeight = 768;
		}
	}
	void Update () {
		if (!m_bUpdatedPositions)
		{
			if (m_PositionWidgetList.Count > 0 ||
			    m_ScalableWidgetList.Count > 0)
			{
				ChangeScale();
				ArrangePosition();
				// Setting the flag stops later frames from scaling the widgets again.
				m_bUpdatedPositions = true;
			}
		}
	}
	#endregion
	
	#region Private Methods
	void ChangeScale()
	{
		foreach (Transform item in m_ScalableWidgetList)
		{
			Vector3 localScale = item.localScale;
			Vector3 newScale = Vector3.zero;
			// Only x and y change. On a 2560x1600 Android screen, a local scale of 1 becomes 2 on
			// both axes.
			newScale = new Vector3(localScale.x * Screen.width / m_fBaseWidth, localScale.y * Screen.height / m_fBaseHeight, localScale.z);
			item.localScale = newScale;
		}
	}
	
	void ArrangePosition ()
	{
		foreach (Transform item in m_PositionWidgetList)
		{
			// World position is read and written here, not localPosition.
			Vector3 localPos = item.position;
			Vector3 newPos  = Vector3.zero;
			newPos = new Vector3(localPos.x * Screen.width / m_fBaseWidth, localPos.y * Screen.height / m_fBaseHeight, localPos.z);
			item.position = newPos;
		}
	}
	#endregion
}
