// Stand-in for the GoKit tween library: a path through points, walked at even speed along its straight segments.
using System.Collections.Generic;
using UnityEngine;

public class GoSpline
{
	private readonly List<Vector3> m_Nodes;

	public GoSpline(Vector3[] nodes)
	{
		m_Nodes = new List<Vector3>(nodes ?? new Vector3[0]);
	}

	/// <summary>
	/// Adds the first point at the end, so the path ends where it started.
	/// </summary>
	public void closePath()
	{
		if (m_Nodes.Count > 0)
		{
			m_Nodes.Add(m_Nodes[0]);
		}
	}

	/// <summary>
	/// The point at progress t (0 = first point, 1 = last point) by distance along the path.
	/// </summary>
	internal Vector3 getPointOnPath(float t)
	{
		if (m_Nodes.Count == 0)
		{
			return Vector3.zero;
		}
		if (m_Nodes.Count == 1)
		{
			return m_Nodes[0];
		}

		float total = 0.0f;
		for (int i = 1; i < m_Nodes.Count; i++)
		{
			total += Vector3.Distance(m_Nodes[i - 1], m_Nodes[i]);
		}
		if (total <= 0.0f)
		{
			return m_Nodes[0];
		}

		float wanted = Mathf.Clamp01(t) * total;
		for (int i = 1; i < m_Nodes.Count; i++)
		{
			float length = Vector3.Distance(m_Nodes[i - 1], m_Nodes[i]);
			if (wanted <= length && length > 0.0f)
			{
				return m_Nodes[i - 1] + (m_Nodes[i] - m_Nodes[i - 1]) * (wanted / length);
			}
			wanted -= length;
		}
		return m_Nodes[m_Nodes.Count - 1];
	}
}
