using UnityEngine;

/// <summary>
/// Destroys its object DestroyWaitTime seconds after it starts; used for one-off effects.
/// </summary>
public class FX_AutoDestruct : MonoBehaviour
{
    public float DestroyWaitTime = 1.0f;

    void Start()
    {
        Destroy(gameObject, DestroyWaitTime);
    }
}
