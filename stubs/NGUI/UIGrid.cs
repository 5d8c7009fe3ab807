// Stand-in for the NGUI plug-in: UIGrid, lays its active children out in cells of cellWidth x cellHeight,
// in one row (Horizontal) or one column (Vertical) going down.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>Places each active child, in order, in the next cell.</summary>
	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform)
		{
			if (child == null) continue;
			if (!child.gameObject.activeSelf) continue;
			children.Add(child);
		}

		for (int i = 0; i < children.Count; ++i)
		{
			Transform t = children[i];
			float z = t.localPosition.z;
			if (arrangement == Arrangement.Horizontal) t.localPosition = new Vector3(cellWidth * i, 0f, z);
			else t.localPosition = new Vector3(0f, -cellHeight * i, z);
		}
	}
}
