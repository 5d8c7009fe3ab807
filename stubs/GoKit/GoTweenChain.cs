// Stand-in for the GoKit tween library: tweens run one after another; the chain is known to Go from its creation and runs on play().
using System.Collections.Generic;

public class GoTweenChain : AbstractGoTween
{
	private readonly List<AbstractGoTween> m_Tweens = new List<AbstractGoTween>();
	private int m_Index;

	public GoTweenChain()
	{
		Go.register(this);
	}

	public GoTweenChain append(AbstractGoTween tween)
	{
		m_Tweens.Add(tween);
		return this;
	}

	internal override bool advance(float dt)
	{
		while (m_Index < m_Tweens.Count)
		{
			AbstractGoTween current = m_Tweens[m_Index];
			if (current.m_IsDestroyed || current.m_IsComplete || !current.targetAlive())
			{
				m_Index++;
				continue;
			}
			if (!current.advance(dt))
			{
				return false;
			}
			m_Index++;
			current.markComplete();
			// The next tween starts on the next frame.
			return m_Index >= m_Tweens.Count;
		}
		return true;
	}

	internal override void finishNow()
	{
		while (m_Index < m_Tweens.Count)
		{
			AbstractGoTween current = m_Tweens[m_Index];
			m_Index++;
			if (current.m_IsDestroyed || current.m_IsComplete || !current.targetAlive())
			{
				continue;
			}
			current.finishNow();
			current.markComplete();
		}
	}

	internal override bool targetAlive()
	{
		return true;
	}
}
