using UnityEngine;

/// <summary>
/// Empty component; it adds no behaviour as written.
/// </summary>
public class DangerousObstacle : MonoBehaviour {
	
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
