/*
 * Each frame turns the movement axes and Jump button into input for the CharacterMotor on the same
 * object, which Awake caches.
 */
using UnityEngine;

[AddComponentMenu("Character/FPS Input Controller")]
[RequireComponent(typeof(CharacterMotor))]
public class FPSInputController : MonoBehaviour
{
	private CharacterMotor motor;
	
	void Awake()
	{
		this.motor = base.GetComponent<CharacterMotor>();
	}
	
	void Update()
	{
		Vector3 directionVector = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));
		if (directionVector != Vector3.zero)
		{
			float directionLength = directionVector.magnitude;
			directionVector /= directionLength;
			// Clamping to 1 then squaring caps diagonals and softens small input: length 0.5 gives
			// 0.25.
			directionLength = Mathf.Min(1f, directionLength);
			directionLength *= directionLength;
			directionVector *= directionLength;
		}
		this.motor.inputMoveDirection = base.transform.rotation * directionVector;
		this.motor.inputJump = Input.GetButton("Jump");
	}
}
