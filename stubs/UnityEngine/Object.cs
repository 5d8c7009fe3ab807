// Stand-in for the Unity engine: UnityEngine.Object (names, Instantiate, Destroy, Find, destroyed objects equal null).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextInstanceId = 1;

		string m_Name;
		internal bool m_Destroyed;
		readonly int m_InstanceId;

		public Object()
		{
			m_InstanceId = s_NextInstanceId++;
		}

		public string name
		{
			get { return GetObjectName(); }
			set { SetObjectName(value); }
		}

		internal virtual string GetObjectName() { return m_Name; }
		internal virtual void SetObjectName(string value) { m_Name = value; }

		/// <summary>True when the reference is null or the object was destroyed.</summary>
		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (ReferenceEquals(other, null) || (!ReferenceEquals(o, null)))
			{
				return this == o;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return m_InstanceId;
		}

		public override string ToString()
		{
			return (IsNull(this) ? "null" : name) + " (" + GetType().FullName + ")";
		}

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			return Engine.InstantiateObject(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.InstantiateObject(original, true, position, rotation);
		}

		// ---- Destroy ----

		public static void Destroy(Object obj)
		{
			Engine.ScheduleDestroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyObject(Object obj)
		{
			Engine.ScheduleDestroy(obj, 0f);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target))
			{
				return;
			}
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null))
			{
				Component c = target as Component;
				if (!ReferenceEquals(c, null))
				{
					go = c.gameObject;
				}
			}
			if (!ReferenceEquals(go, null))
			{
				go.transform.root.gameObject.m_DontDestroyOnLoad = true;
			}
		}

		// ---- Find ----

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindActive(type))
			{
				return o;
			}
			return null;
		}

		/// <summary>The array's runtime type is type[], so "as X[]" works.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>(Engine.FindActive(type));
			Type elementType = typeof(Object).IsAssignableFrom(type) ? type : typeof(Object);
			Array array = Array.CreateInstance(elementType, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				array.SetValue(found[i], i);
			}
			return (Object[])array;
		}
	}
}
