using UnityEngine;

/// <summary>
/// A serializable point of a recorded run.
/// </summary>
[System.Serializable]
public class Position
{
    public float x;
    public float y;
    public float z;
}
