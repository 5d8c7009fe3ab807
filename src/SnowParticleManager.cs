using UnityEngine;

/// <summary>
/// Has no behaviour; adding it to an object changes nothing at runtime.
/// </summary>
public class SnowParticleManager : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}
}
