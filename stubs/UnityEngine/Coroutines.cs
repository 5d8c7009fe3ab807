// Stand-in for the Unity engine: coroutine yield types (YieldInstruction, Coroutine, WaitForSeconds, AsyncOperation).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	/// <summary>A running coroutine; yielding it waits until it ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour Owner;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal object Waiting;
		internal float WaitUntil;
		internal int LastStepFrame = -1;
		internal bool Finished;

		internal Coroutine()
		{
		}
	}

	/// <summary>Waits the given seconds of game time (Time.timeScale applies).</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;

		public WaitForSeconds(float seconds)
		{
			Seconds = seconds;
		}
	}

	/// <summary>A scene load started by Application.LoadLevelAsync; done on the next frame.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;

		public bool isDone { get { return m_IsDone; } }
	}
}
