/*
 * Gives the object methods that switch its collider on or off; the edit-mode Update does no work.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GroundScript : MonoBehaviour
{
    void Update()
    {
        if(!Application.isPlaying)
        {
        }
    }

    void EnableCollider()
    {
        collider.enabled = true;
    }

    void DisableCollider()
    {
        collider.enabled = false;
    }

}
