// Stand-in for the GoKit tween library: moves the configured properties of one target over a duration.
using System.Collections.Generic;

public class GoTween : AbstractGoTween
{
	private readonly object m_Target;
	private readonly float m_Duration;
	private readonly GoEaseType m_EaseType;
	private readonly List<GoTweenProperty> m_Properties;
	private float m_Elapsed;
	private bool m_Started;

	/// <summary>
	/// Builds the tween; it runs only once given to Go.addTween or appended to a chain that plays.
	/// </summary>
	public GoTween(object target, float duration, GoTweenConfig config)
	{
		m_Target = target;
		m_Duration = duration;
		m_EaseType = config.easeType;
		m_Properties = new List<GoTweenProperty>(config.m_Properties);
		m_OnComplete = config.m_OnComplete;
	}

	internal override bool advance(float dt)
	{
		start();
		m_Elapsed += dt;
		float t = m_Duration <= 0.0f ? 1.0f : m_Elapsed / m_Duration;
		if (t > 1.0f)
		{
			t = 1.0f;
		}
		applyAll(GoEasing.Apply(m_EaseType, t));
		return t >= 1.0f;
	}

	internal override void finishNow()
	{
		start();
		applyAll(1.0f);
	}

	internal override bool targetAlive()
	{
		if (m_Target is UnityEngine.Object)
		{
			return (UnityEngine.Object)m_Target != null;
		}
		return m_Target != null;
	}

	private void start()
	{
		if (m_Started)
		{
			return;
		}
		m_Started = true;
		foreach (GoTweenProperty p in m_Properties)
		{
			p.prepare(m_Target);
		}
	}

	private void applyAll(float t)
	{
		foreach (GoTweenProperty p in m_Properties)
		{
			p.apply(m_Target, t);
		}
	}
}
