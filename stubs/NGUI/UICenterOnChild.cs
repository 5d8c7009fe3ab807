// Stand-in for the NGUI plug-in: UICenterOnChild, on a grid inside a scroll view: springs the scroll
// view so that a child of the grid sits at the centre of the panel's clip area.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	const float SpringStrength = 8f;

	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	/// <summary>Centres on the active child nearest to the centre of the clip area.</summary>
	public void Recenter()
	{
		UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (view == null)
		{
			Debug.LogWarning(GetType() + " needs a UIScrollView on a parent object");
			return;
		}
		Vector3 center = ClipCenterWorld(view);
		Transform closest = null;
		float best = float.MaxValue;
		foreach (Transform child in transform)
		{
			if (child == null || !child.gameObject.activeInHierarchy) continue;
			float d = (child.position - center).sqrMagnitude;
			if (d < best)
			{
				best = d;
				closest = child;
			}
		}
		if (closest != null) CenterOn(view, closest);
	}

	public void CenterOn(Transform target)
	{
		UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (view == null || target == null) return;
		CenterOn(view, target);
	}

	void CenterOn(UIScrollView view, Transform target)
	{
		Transform panelTrans = view.transform;
		Matrix4x4 toLocal = panelTrans.worldToLocalMatrix;
		Vector3 cp = toLocal.MultiplyPoint3x4(target.position);
		Vector3 cc = toLocal.MultiplyPoint3x4(ClipCenterWorld(view));
		Vector3 offset = cp - cc;
		offset.z = 0f;
		mCenteredObject = target.gameObject;
		SpringPanel.Begin(view.gameObject, panelTrans.localPosition - offset, SpringStrength);
	}

	static Vector3 ClipCenterWorld(UIScrollView view)
	{
		UIPanel panel = view.GetComponent<UIPanel>();
		Vector4 cr = panel != null ? panel.clipRange : Vector4.zero;
		return view.transform.TransformPoint(new Vector3(cr.x, cr.y, 0f));
	}
}
