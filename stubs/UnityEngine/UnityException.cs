// Stand-in for the Unity engine: UnityException, the engine's own exception type.
using System;

namespace UnityEngine
{
	public class UnityException : SystemException
	{
		public UnityException()
		{
		}
	}
}
