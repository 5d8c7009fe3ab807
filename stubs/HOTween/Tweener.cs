// Stand-in for the HOTween tween library: one running tween moving numeric members of a target by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Holoville.HOTween
{
	public class Tweener
	{
		private class Member
		{
			public PropertyInfo Property;
			public FieldInfo Field;
			public double Start;
			public double End;

			public Type ValueType
			{
				get { return Property != null ? Property.PropertyType : Field.FieldType; }
			}
		}

		private readonly object m_Target;
		private readonly float m_Duration;
		private readonly EaseType m_Ease;
		private readonly List<Member> m_Members = new List<Member>();
		private float m_Elapsed;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			m_Target = target;
			m_Duration = duration;
			m_Ease = parms.m_Ease;
			Type type = target.GetType();
			foreach (KeyValuePair<string, object> prop in parms.m_Props)
			{
				Member m = new Member();
				m.Property = type.GetProperty(prop.Key, BindingFlags.Public | BindingFlags.Instance);
				if (m.Property == null)
				{
					m.Field = type.GetField(prop.Key, BindingFlags.Public | BindingFlags.Instance);
				}
				if (m.Property == null && m.Field == null)
				{
					throw new MissingMemberException(type.Name, prop.Key);
				}
				// Only numeric members work: a Vector3 or Color value throws here on conversion,
				// though HOTween tweens such types.
				m.Start = Convert.ToDouble(m.Property != null ? m.Property.GetValue(target, null) : m.Field.GetValue(target));
				m.End = Convert.ToDouble(prop.Value);
				m_Members.Add(m);
			}
		}

		internal bool TargetAlive
		{
			get
			{
				if (m_Target is UnityEngine.Object)
				{
					return (UnityEngine.Object)m_Target != null;
				}
				return m_Target != null;
			}
		}

		/// <summary>
		/// Advances by dt seconds and writes the values; true once the end is reached.
		/// </summary>
		internal bool Advance(float dt)
		{
			m_Elapsed += dt;
			float t = m_Duration <= 0.0f ? 1.0f : Math.Min(1.0f, m_Elapsed / m_Duration);
			float e = Easing.Apply(m_Ease, t);
			foreach (Member m in m_Members)
			{
				double value = m.Start + (m.End - m.Start) * e;
				object boxed = Convert.ChangeType(value, m.ValueType);
				if (m.Property != null)
				{
					m.Property.SetValue(m_Target, boxed, null);
				}
				else
				{
					m.Field.SetValue(m_Target, boxed);
				}
			}
			return t >= 1.0f;
		}
	}
}
