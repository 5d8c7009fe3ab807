// Stand-in for the NGUI plug-in: NGUIMath, layout maths over widgets.
using UnityEngine;

public static class NGUIMath
{
	/// <summary>
	/// Bounds, in the root's local space, of every enabled widget under the root (the root included)
	/// on an active object; empty bounds at the origin when there is none.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform root)
	{
		UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>();
		Matrix4x4 toLocal = root.worldToLocalMatrix;
		bool any = false;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;

		foreach (UIWidget w in widgets)
		{
			if (w == null || !w.enabled) continue;
			Vector2 size = w.localSize;
			float hx = size.x * 0.5f;
			float hy = size.y * 0.5f;
			Transform wt = w.cachedTransform;
			Vector3[] corners =
			{
				new Vector3(-hx, -hy, 0f), new Vector3(-hx, hy, 0f),
				new Vector3(hx, hy, 0f), new Vector3(hx, -hy, 0f),
			};
			foreach (Vector3 corner in corners)
			{
				Vector3 p = toLocal.MultiplyPoint3x4(wt.TransformPoint(corner));
				if (!any)
				{
					min = p;
					max = p;
					any = true;
				}
				else
				{
					min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
					max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
				}
			}
		}

		return new Bounds((min + max) * 0.5f, max - min);
	}
}
