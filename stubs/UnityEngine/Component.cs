// Stand-in for the Unity engine: Component, Behaviour (enabled) and MonoBehaviour (Invoke, coroutines, print).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[ThreadStatic] internal static GameObject s_NextOwner;

		internal GameObject m_GameObject;

		public Component()
		{
			m_GameObject = s_NextOwner;
		}

		internal override string GetObjectName() { return ReferenceEquals(m_GameObject, null) ? null : m_GameObject.name; }
		internal override void SetObjectName(string value) { if (!ReferenceEquals(m_GameObject, null)) m_GameObject.name = value; }

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return ReferenceEquals(m_GameObject, null) ? null : m_GameObject.m_Transform; } }

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		// ---- Legacy component shortcuts ----

		public Collider collider { get { return m_GameObject.GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return m_GameObject.GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return m_GameObject.GetComponent<Renderer>(); } }
		public Camera camera { get { return m_GameObject.GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return m_GameObject.GetComponent<ParticleSystem>(); } }
		public GUITexture guiTexture { get { return m_GameObject.GetComponent<GUITexture>(); } }

		// ---- Components ----

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }

		// ---- Messages ----

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool m_AwakeCalled;
		internal bool m_EnableCalled;
		internal bool m_StartCalled;

		/// <summary>Setting it sends OnEnable/OnDisable when the state changes on an active object.</summary>
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				Engine.Refresh(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Engine.PendingInvoke> m_Invokes = new List<Engine.PendingInvoke>();

		public static void print(object message)
		{
			Debug.Log(message);
		}

		// ---- Invoke ----

		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			m_Invokes.Clear();
		}

		public void CancelInvoke(string methodName)
		{
			m_Invokes.RemoveAll(i => i.MethodName == methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return m_Invokes.Exists(i => i.MethodName == methodName);
		}

		// ---- Coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return Engine.StartCoroutine(this, methodName);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this);
		}
	}
}
