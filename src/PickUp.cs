/*
 * Pickup base requiring a BoxCollider; subclasses override the animation, sound and stat hooks,
 * whose defaults log or do nothing.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class PickUp : MonoBehaviour
{
	virtual protected void PickupAnimation()
	{
		Debug.Log("Animation is not implemented : "+gameObject.name);
	}
	
	virtual protected void SFX(GameObject sfxGameObject)
	{
		Debug.Log("SFX object is not assigned : "+gameObject.name);
	}
	
	virtual protected void UpdateStat()
	{
		
	}
}
