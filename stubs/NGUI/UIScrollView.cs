// Stand-in for the NGUI plug-in: UIScrollView, a panel whose content is dragged. There is no dragging
// here; it holds its momentum and reports the bounds of its content. Inheritable.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragFinished();

	[System.NonSerialized] public OnDragFinished onDragFinished;

	protected Vector3 mMomentum = Vector3.zero;

	/// <summary>Bounds of the widgets under the scroll view, in its local space.</summary>
	public virtual Bounds bounds
	{
		get { return NGUIMath.CalculateRelativeWidgetBounds(transform); }
	}

	public virtual Vector3 currentMomentum
	{
		get { return mMomentum; }
		set { mMomentum = value; }
	}
}
