// Stand-in for the GoKit tween library: one named property of the target moved by reflection.
using System;
using System.Reflection;
using UnityEngine;

internal abstract class GoTweenProperty
{
	protected readonly string m_Member;

	protected GoTweenProperty(string member)
	{
		m_Member = member;
	}

	/// <summary>
	/// Reads the start value from the target.
	/// </summary>
	public abstract void prepare(object target);

	/// <summary>
	/// Writes the value at eased progress t (0 = start, 1 = end).
	/// </summary>
	public abstract void apply(object target, float t);

	protected object getValue(object target)
	{
		Type type = target.GetType();
		PropertyInfo p = type.GetProperty(m_Member, BindingFlags.Public | BindingFlags.Instance);
		if (p != null)
		{
			return p.GetValue(target, null);
		}
		FieldInfo f = type.GetField(m_Member, BindingFlags.Public | BindingFlags.Instance);
		if (f != null)
		{
			return f.GetValue(target);
		}
		throw new MissingMemberException(type.Name, m_Member);
	}

	protected void setValue(object target, object value)
	{
		Type type = target.GetType();
		PropertyInfo p = type.GetProperty(m_Member, BindingFlags.Public | BindingFlags.Instance);
		if (p != null)
		{
			p.SetValue(target, value, null);
			return;
		}
		FieldInfo f = type.GetField(m_Member, BindingFlags.Public | BindingFlags.Instance);
		if (f != null)
		{
			f.SetValue(target, value);
			return;
		}
		throw new MissingMemberException(type.Name, m_Member);
	}
}

/// <summary>
/// A Vector3 member (position, localScale) moved in a straight line to its end value.
/// </summary>
internal class GoVector3Property : GoTweenProperty
{
	private readonly Vector3 m_End;
	private Vector3 m_Start;

	public GoVector3Property(string member, Vector3 end) : base(member)
	{
		m_End = end;
	}

	public override void prepare(object target)
	{
		m_Start = (Vector3)getValue(target);
	}

	public override void apply(object target, float t)
	{
		setValue(target, m_Start + (m_End - m_Start) * t);
	}
}

/// <summary>
/// A Quaternion member (localRotation) turned to end Euler angles, each by the shorter way round.
/// </summary>
internal class GoEulerProperty : GoTweenProperty
{
	private readonly Vector3 m_End;
	private Vector3 m_Start;
	private Vector3 m_Delta;

	public GoEulerProperty(string member, Vector3 endEuler) : base(member)
	{
		m_End = endEuler;
	}

	public override void prepare(object target)
	{
		m_Start = ((Quaternion)getValue(target)).eulerAngles;
		m_Delta = new Vector3(shortest(m_Start.x, m_End.x), shortest(m_Start.y, m_End.y), shortest(m_Start.z, m_End.z));
	}

	public override void apply(object target, float t)
	{
		setValue(target, Quaternion.Euler(m_Start + m_Delta * t));
	}

	private static float shortest(float from, float to)
	{
		float d = (to - from) % 360.0f;
		if (d > 180.0f)
		{
			d -= 360.0f;
		}
		if (d < -180.0f)
		{
			d += 360.0f;
		}
		return d;
	}
}

/// <summary>
/// A Vector3 member (position) moved along a path of absolute points.
/// </summary>
internal class GoPathProperty : GoTweenProperty
{
	private readonly GoSpline m_Path;

	public GoPathProperty(string member, GoSpline path) : base(member)
	{
		m_Path = path;
	}

	public override void prepare(object target)
	{
	}

	public override void apply(object target, float t)
	{
		setValue(target, m_Path.getPointOnPath(t));
	}
}
