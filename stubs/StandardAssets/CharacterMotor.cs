// Stand-in for Unity's standard-asset CharacterMotor: holds the move direction and jump input its controllers set.
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
    public Vector3 inputMoveDirection = Vector3.zero;
    public bool inputJump = false;
}
