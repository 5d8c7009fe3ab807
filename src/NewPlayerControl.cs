/*
 * Moves the object right while D is held and requests a jump when Space is pressed.
 */
using UnityEngine;

public class NewPlayerControl : MonoBehaviour
{
	public CharacterController m_CharacterController;
	
	public CharacterMotor m_CharacterMotor;
	
	public float m_fMoveSpeed;
	
	void Start()
	{
		this.m_CharacterController = base.GetComponent<CharacterController>();
		this.m_CharacterMotor = base.GetComponent<CharacterMotor>();
	}
	
	void Update()
	{
		if (Input.GetKey(KeyCode.D))
		{
			this.m_CharacterController.SimpleMove(Vector3.right * this.m_fMoveSpeed);
		}
		if (Input.GetKeyDown(KeyCode.Space))
		{
			// This is only ever set to true here; nothing in this class clears it.
			this.m_CharacterMotor.inputJump = true;
		}
	}
}
