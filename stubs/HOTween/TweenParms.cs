// Stand-in for the HOTween tween library: the named properties to tween, with their end values, and the easing.
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> m_Props = new List<KeyValuePair<string, object>>();
		internal EaseType m_Ease = EaseType.Linear;

		public TweenParms Prop(string propertyName, object endValue)
		{
			m_Props.Add(new KeyValuePair<string, object>(propertyName, endValue));
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			m_Ease = easeType;
			return this;
		}
	}
}
