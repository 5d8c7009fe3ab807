// Stand-in for the GoKit tween library: the properties, easing and completion callback of a tween.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
	public GoEaseType easeType = GoEaseType.Linear;

	internal readonly List<GoTweenProperty> m_Properties = new List<GoTweenProperty>();
	internal Action<AbstractGoTween> m_OnComplete;

	public GoTweenConfig position(Vector3 endValue)
	{
		m_Properties.Add(new GoVector3Property("position", endValue));
		return this;
	}

	public GoTweenConfig localRotation(Vector3 endValue)
	{
		m_Properties.Add(new GoEulerProperty("localRotation", endValue));
		return this;
	}

	/// <summary>
	/// Scales uniformly (localScale) to endValue on each axis.
	/// </summary>
	public GoTweenConfig scale(float endValue)
	{
		m_Properties.Add(new GoVector3Property("localScale", new Vector3(endValue, endValue, endValue)));
		return this;
	}

	public GoTweenConfig positionPath(GoSpline path)
	{
		m_Properties.Add(new GoPathProperty("position", path));
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		m_OnComplete = onComplete;
		return this;
	}
}
