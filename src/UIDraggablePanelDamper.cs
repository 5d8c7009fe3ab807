/*
 * Scales a scroll view's momentum by momentumDampingFactor once each time the content is out of
 * bounds while moving. The momentumSet flag resets when momentum reaches zero, so the next drag
 * can be damped again.
 */
using UnityEngine;

[RequireComponent(typeof(UIScrollView))]
public class UIDraggablePanelDamper : MonoBehaviour
{
	public float scrollDampeningFactor  = 0.5f;
	public float momentumDampingFactor  = 0.5f;
	
	private UIPanel mPanel;
	private UIScrollView draggablePanel;
	
	private Vector3 originalScale;
	private bool momentumSet = false;
	
	// Use this for initialization
	void Start ()
	{
		draggablePanel = GetComponent<UIScrollView>();
		mPanel = GetComponent<UIPanel>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 constraint = mPanel.CalculateConstrainOffset(draggablePanel.bounds.min, draggablePanel.bounds.max);
		// A constrain offset above 0.001 means the content must move to sit back inside the
		// panel's bounds.
		bool shouldDampen = constraint.magnitude > (0.001f );
		
		if(draggablePanel.currentMomentum == Vector3.zero)
		{
			momentumSet = false;
		}
		else if(shouldDampen && !momentumSet)
		{
			draggablePanel.currentMomentum = draggablePanel.currentMomentum * momentumDampingFactor;
			momentumSet = true;
		}
	}
}
