using UnityEngine;
using System.Collections;

//Prewarm doesn't work with threaded particle animation
//This script disables emission on Awake and plays the systems again a frame later as a work around.

public class CFX_ShurikenThreadFix : MonoBehaviour
{
	private ParticleSystem[] systems;

	void Awake ()
	{
		// The list is captured once here; systems added as children later are not re-enabled
		// below.
		systems = GetComponentsInChildren<ParticleSystem>();
		foreach(var ps in systems)
			ps.enableEmission = false;

		StartCoroutine("WaitFrame");
	}

	IEnumerator WaitFrame ()
	{
		// Waits one frame so emission comes back after the threaded update has started, not in
		// Awake.
		yield return null;

		foreach(var ps in systems)
		{
			ps.enableEmission = true;
			ps.Play(true); //Particles are restarted for fix when the thread is moved you still see old positions
		}
	}
}
