/*
 * Edit-mode helper that treats inspector checkboxes as one-shot buttons. It adds TweenPosition,
 * TweenRotation or TweenScale as needed and records the transform's current position, rotation or
 * factor-scaled scale as the tween's from or to value. Setting an end value returns the object to
 * its start pose. The switch checkboxes flip the object between start and end for preview. Each
 * checkbox clears itself after it runs, so an action happens once per press, and nothing runs in
 * play mode.
 */
using UnityEngine;
[ExecuteInEditMode]
public class JuneTweenEdit : MonoBehaviour
{
	
    public bool m_bTranslate;
    public bool m_bRotate;
    public bool m_bScale;

    public bool m_bStartPostion;
    public bool m_bEndPosition;
    public bool m_bStartRotation;
    public bool m_bEndRotation;
    public bool m_bStartScale = false;
    public bool m_bEndScale = false;
    public bool m_bSwitchToAndFro_Position;
    public bool m_bSwitchToAndFro_Rotation;
    public bool m_bSwitchToAndFro_Scale;

	[SerializeField]
	float m_fEndScaleFactor;
	
	[SerializeField]
	float m_fStartScaleFactor;
	
    /// <summary>
    /// Shared by all three switch toggles, so toggling position and then rotation alternates one
    /// common counter rather than one per tween.
    /// </summary>
    int m_iTurn = 0;

    TweenPosition m_Pos;
    TweenRotation m_Rot;
    TweenScale m_Sca;
	// Update is called once per frame
    void Update()
    {
        if (!Application.isPlaying)
        {
            if (m_bTranslate)
            {
                // Adds the tween component the first time translation is enabled; later ticks
                // reuse it.
                if (GetComponent<TweenPosition>() == null)
                {
                    gameObject.AddComponent<TweenPosition>();
                }
                m_Pos = GetComponent<TweenPosition>();
                if (m_bStartPostion)
                {
                    GetComponent<TweenPosition>().from = transform.localPosition;
                    m_bStartPostion = false;
                }
                // Captures the end, then returns the object to the stored start so the scene keeps
                // the starting pose; capture the start before the end.
                if (m_bEndPosition)
                {
                    GetComponent<TweenPosition>().to = transform.localPosition;
                    m_bEndPosition = false;
					gameObject.transform.localPosition = m_Pos.from;

                }
                if(m_bSwitchToAndFro_Position)
                {
                    // A counter of 0 shows the start and sets 1; the next toggle shows the end and
                    // resets to 0.
                    if (m_iTurn == 0)
                    {
                        transform.localPosition = GetComponent<TweenPosition>().from;
                        m_iTurn = 1;
                    }
                    else
                    {
                        transform.localPosition = GetComponent<TweenPosition>().to;
                        m_iTurn = 0;
                    }
                    m_bSwitchToAndFro_Position = false;
                }
            }
            if (m_bRotate)
            {
                if (GetComponent<TweenRotation>() == null)
                {
                    gameObject.AddComponent<TweenRotation>();
                }
                m_Rot = GetComponent<TweenRotation>();
                if (m_bStartRotation)
                {
                    m_Rot.from = transform.localEulerAngles;
                    m_bStartRotation = false;
                }
                if (m_bEndRotation)
                {
                    m_Rot.to = transform.localEulerAngles;
                    m_bEndRotation = false;
                    gameObject.transform.localEulerAngles = m_Rot.from;
                }
                if (m_bSwitchToAndFro_Rotation)
                {
                    if (m_iTurn == 0)
                    {
                        transform.localEulerAngles = m_Rot.from;
                        m_iTurn = 1;
                    }
                    else
                    {
                        transform.localEulerAngles = m_Rot.to;
                        m_iTurn = 0;
                    }
                    m_bSwitchToAndFro_Rotation = false;
                }
            }
            if (m_bScale)
            {
                if (GetComponent<TweenScale>() == null)
                {
                    gameObject.AddComponent<TweenScale>();
                }
                m_Sca = GetComponent<TweenScale>();
                if (m_bStartScale)
                {
                    // The stored start is the current scale times the factor, e.g. scale (2,2,2)
                    // with factor 0.5 gives (1,1,1), and the object is set to it at once.
                    m_Sca.from = transform.localScale * m_fStartScaleFactor;
					gameObject.transform.localScale = m_Sca.from;
                    m_bStartScale = false;
                }
                if (m_bEndScale)
                {
                    // The end is scaled from the current scale, then the object returns to the
                    // start scale; with a factor of 1 the end equals the current scale.
                    m_Sca.to = transform.localScale * m_fEndScaleFactor;
                    m_bEndScale = false;
					gameObject.transform.localScale = m_Sca.from;
                }
                if (m_bSwitchToAndFro_Scale)
                {
                    if (m_iTurn == 0)
                    {
                        transform.localScale = GetComponent<TweenScale>().from;
                        m_iTurn = 1;
                    }
                    else
                    {
                        transform.localScale = GetComponent<TweenScale>().to;
                        m_iTurn = 0;
                    }
                    m_bSwitchToAndFro_Scale = false;
                }
            }
        }
    }
}
