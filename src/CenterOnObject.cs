/*
 * Scrolls a UIScrollView so that this object, or a given transform, moves to the panel's origin by
 * springing the panel to the negated local position of the target. When m_bFindDragablePanel is
 * set, Start searches the parent chain for a UIScrollView if none was assigned.
 */
using UnityEngine;

public class CenterOnObject : MonoBehaviour 
{
/////member variables for class/////
	public UIScrollView	dragPanel;
	public bool 		m_bHandleTap;
	
	private SpringPanel panel;
	private Transform m_MyTransform;
	public bool m_bFindDragablePanel;
	
/////public methods for class/////
	// Use this for initialization
	void Start () 
	{
		m_MyTransform = transform;
		if(m_bFindDragablePanel)
		{
			GetDragablePanel();	
		}
	}
	
	public void CenterOnThis()
	{
		// Turning the world position into panel-local space and negating it gives the offset that
		// brings the target to the origin.
		Vector3 localPos = dragPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(this.transform.position);
		panel = SpringPanel.Begin(dragPanel.gameObject, -localPos, 8f);
	}
	
	public void CenterOnGivenObject(Transform child)
	{
		Vector3 localPos = dragPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(child.position);
		SpringPanel.Begin(dragPanel.gameObject, -localPos, 8f);
	}
	
	public void GetDragablePanel()
	{
		Transform ParentTransform = m_MyTransform.parent;
		// The loop ends once a panel is found, or when it reaches the root, which is itself never
		// checked.
		while(dragPanel==null && ParentTransform.parent!=null)
		{
			if(ParentTransform.GetComponent(typeof(UIScrollView))!=null)
			{
				dragPanel = (UIScrollView)ParentTransform.GetComponent(typeof(UIScrollView));
			}
			else
			{
				ParentTransform = ParentTransform.parent;
			}
		}
	}
}
