using UnityEngine;

public class RotateScript : MonoBehaviour {

	public float m_fMoveSpeed;
	public float angle;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Multiplying by deltaTime makes m_fMoveSpeed a per-second rate rather than per frame.
		transform.RotateAroundLocal(Vector3.forward, m_fMoveSpeed * Time.deltaTime);
	}
}
