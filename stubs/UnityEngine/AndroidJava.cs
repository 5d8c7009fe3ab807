// Stand-in for the Unity engine: AndroidJavaObject and AndroidJavaClass, the bridge to the device's
// Java side. Here no device is present: every call answers with an empty object (an empty string,
// zero or false for plain values), getLaunchIntentForPackage answers null (nothing is installed), and
// nothing throws.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			if (methodName == "getLaunchIntentForPackage")
			{
				return default(ReturnType);
			}
			return Answer<ReturnType>(methodName);
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return Answer<FieldType>(fieldName);
		}

		public void Dispose()
		{
		}

		private static T Answer<T>(string name)
		{
			Type t = typeof(T);
			if (t == typeof(string))
			{
				return (T)(object)"";
			}
			if (t == typeof(AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject(name);
			}
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
