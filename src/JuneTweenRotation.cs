/*
 * In edit mode only, two inspector checkboxes act as one-shot buttons that copy the transform's
 * current local Euler angles into the required TweenRotation's from or to value, then clear
 * themselves.
 */
using UnityEngine;
[ExecuteInEditMode]
[RequireComponent(typeof(TweenRotation))]
public class JuneTweenRotation : MonoBehaviour
{
	public bool m_bStartRotation;
	public bool m_bEndRotation;
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
		if (!Application.isPlaying)
		{
			if (GetComponent<TweenRotation>() != null)
			{
				TweenRotation t = GetComponent<TweenRotation>();
				if (m_bStartRotation)
				{
					t.from = transform.localEulerAngles;
					m_bStartRotation = false;
				}
				if (m_bEndRotation)
				{
					t.to = transform.localEulerAngles;
					m_bEndRotation = false;
				}
			}
		}
	}
}
