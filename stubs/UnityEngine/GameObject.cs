// Stand-in for the Unity engine: GameObject (components, tag, layer, active state, Find, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal bool m_DontDestroyOnLoad;
		string m_Name;
		string m_Tag = "Untagged";

		public GameObject(string name)
		{
			m_Name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Engine.RegisterGameObject(this);
		}

		internal override string GetObjectName() { return m_Name; }
		internal override void SetObjectName(string value) { m_Name = value; }

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		public string tag
		{
			get { return m_Tag; }
			// Any string is stored as the tag here and null becomes "Untagged"; Unity throws a
			// UnityException when a tag that is not defined in the project is set.
			set { m_Tag = value ?? "Untagged"; }
		}

		public int layer { get; set; }

		public bool CompareTag(string tag)
		{
			return m_Tag == tag;
		}

		// ---- Active state ----

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>Old member: reads as activeInHierarchy, writes as SetActive.</summary>
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed)
			{
				m_ActiveSelf = value;
				return;
			}
			bool wasActive = activeInHierarchy;
			m_ActiveSelf = value;
			if (wasActive != activeInHierarchy)
			{
				Engine.RefreshHierarchy(this);
			}
		}

		// ---- Legacy component shortcuts ----

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		// ---- Components ----

		public Component AddComponent(Type componentType)
		{
			return Engine.AddComponent(this, componentType);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)Engine.AddComponent(this, typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		internal Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			Engine.CollectComponents(this, type, false, true, list);
			return list.ToArray();
		}

		public T[] GetComponents<T>()
		{
			return Engine.ToArray<T>(GetComponents(typeof(T)));
		}

		public Component GetComponentInChildren(Type type)
		{
			return Engine.FindInChildren(this, type);
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)Engine.FindInChildren(this, typeof(T));
		}

		internal Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Engine.CollectComponents(this, type, true, includeInactive, list);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return Engine.ToArray<T>(GetComponentsInChildren(typeof(T), false));
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Engine.ToArray<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		// ---- Messages ----

		public void SendMessage(string methodName)
		{
			Engine.SendMessage(this, methodName, Engine.NoArgument, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.SendMessage(this, methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, Engine.NoArgument, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			Engine.BroadcastMessage(this, methodName, parameter, options);
		}

		// ---- Finding ----

		/// <summary>An active scene object by name; a name with '/' is a path from a root object.</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			if (name.IndexOf('/') >= 0)
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in Engine.Objects)
				{
					if (ReferenceEquals(go.m_Transform.m_Parent, null) && go.name == rootName && go.activeInHierarchy)
					{
						if (slash < 0)
						{
							return go;
						}
						Transform found = go.m_Transform.Find(path.Substring(slash + 1));
						if (!ReferenceEquals(found, null) && found.gameObject.activeInHierarchy)
						{
							return found.gameObject;
						}
					}
				}
				return null;
			}
			foreach (GameObject go in Engine.Objects)
			{
				if (go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined just finds nothing and gives null in this stub; Unity
			// throws a UnityException for such a tag.
			foreach (GameObject go in Engine.Objects)
			{
				if (go.m_Tag == tag && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array in this stub, whereas Unity throws a
			// UnityException for it.
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.Objects)
			{
				if (go.m_Tag == tag && go.activeInHierarchy)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
		}
	}
}
