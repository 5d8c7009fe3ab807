/*
 * Registers its transform in the AI manager's trap junction list when it starts.
 */
using UnityEngine;

public class TrapJunction : MonoBehaviour
{
    void Start()
    {
        AIManager.instance.m_TrapJunction.Add(this.transform);
    }
}
