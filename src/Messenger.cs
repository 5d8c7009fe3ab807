using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Event hub keyed by event name. Listeners are the Callback delegates of CallBack.cs; a broadcast
/// reaches every listener added under that name with the same argument types. A broadcast nobody
/// listens to does nothing. Cleanup (run by MessengerHelper when its scene unloads) drops every
/// listener whose event was not marked permanent.
/// </summary>
static public class Messenger
{
	private static Dictionary<string, Delegate> m_EventTable = new Dictionary<string, Delegate>();

	/// <summary>
	/// Events that survive Cleanup, for listeners on objects kept across scenes.
	/// </summary>
	private static List<string> m_PermanentMessages = new List<string>();

	private static GameObject m_MessengerHelper = null;

	/// <summary>
	/// Keeps the helper whose OnDisable cleans up. It is not kept across loads, so it goes, and
	/// cleans up, with the scene that holds it.
	/// </summary>
	public static void AssignMessengerHelper(GameObject helper)
	{
		m_MessengerHelper = helper;
	}

	public static void MarkAsPermanent(string eventType)
	{
		if (!m_PermanentMessages.Contains(eventType))
		{
			m_PermanentMessages.Add(eventType);
		}
	}

	/// <summary>
	/// Removes every event not marked permanent.
	/// </summary>
	public static void Cleanup()
	{
		List<string> eventsToRemove = new List<string>();

		foreach (KeyValuePair<string, Delegate> pair in m_EventTable)
		{
			if (!m_PermanentMessages.Contains(pair.Key))
			{
				eventsToRemove.Add(pair.Key);
			}
		}

		foreach (string eventType in eventsToRemove)
		{
			m_EventTable.Remove(eventType);
		}
	}

	public static void AddListener(string eventType, Callback handler)
	{
		if (OnListenerAdding(eventType, handler))
		{
			m_EventTable[eventType] = (Callback)m_EventTable[eventType] + handler;
		}
	}

	public static void AddListener<T>(string eventType, Callback<T> handler)
	{
		if (OnListenerAdding(eventType, handler))
		{
			m_EventTable[eventType] = (Callback<T>)m_EventTable[eventType] + handler;
		}
	}

	public static void Broadcast(string eventType)
	{
		Delegate listeners;
		if (!m_EventTable.TryGetValue(eventType, out listeners))
		{
			return;
		}

		if (!(listeners is Callback))
		{
			Util.Log("[Messenger] Broadcast '" + eventType + "' without argument does not match its listeners " + listeners.GetType().Name);
			return;
		}

		foreach (Delegate listener in listeners.GetInvocationList())
		{
			if (!IsDestroyedTarget(listener))
			{
				((Callback)listener)();
			}
		}
	}

	public static void Broadcast<T>(string eventType, T arg1)
	{
		Delegate listeners;
		if (!m_EventTable.TryGetValue(eventType, out listeners))
		{
			return;
		}

		if (!(listeners is Callback<T>))
		{
			Util.Log("[Messenger] Broadcast '" + eventType + "' with " + typeof(T).Name + " does not match its listeners " + listeners.GetType().Name);
			return;
		}

		foreach (Delegate listener in listeners.GetInvocationList())
		{
			if (!IsDestroyedTarget(listener))
			{
				((Callback<T>)listener)(arg1);
			}
		}
	}

	/// <summary>
	/// Checks the new listener has the same signature as those already on the event. Returns
	/// false (and adds nothing) when they differ.
	/// </summary>
	private static bool OnListenerAdding(string eventType, Delegate listenerBeingAdded)
	{
		if (listenerBeingAdded == null)
		{
			return false;
		}

		if (!m_EventTable.ContainsKey(eventType))
		{
			m_EventTable.Add(eventType, null);
		}

		Delegate existing = m_EventTable[eventType];
		if (existing != null && existing.GetType() != listenerBeingAdded.GetType())
		{
			Util.Log("[Messenger] Listener for '" + eventType + "' has signature " + listenerBeingAdded.GetType().Name + " but the event's listeners are " + existing.GetType().Name);
			return false;
		}

		return true;
	}

	/// <summary>
	/// A listener that is a method of a component or object destroyed since it was added.
	/// </summary>
	private static bool IsDestroyedTarget(Delegate listener)
	{
		UnityEngine.Object target = listener.Target as UnityEngine.Object;
		return !ReferenceEquals(target, null) && target == null;
	}
}
