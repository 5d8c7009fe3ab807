/*
 * Runs Messenger.Cleanup each time this component is disabled or destroyed.
 */
using UnityEngine;

sealed public class MessengerHelper : MonoBehaviour
{
	private void Awake()
	{
	}
	
	public void OnDisable()
	{
		Messenger.Cleanup();
	}
}
