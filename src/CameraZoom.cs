/*
 * Eases the tk2d camera's zoom and this object's position toward targets that other scripts can
 * set through the static instance.
 */
using UnityEngine;

public class CameraZoom : MonoBehaviour {

	public static CameraZoom instance;
	public Vector3 CameraPosition;

	public float ZoomSpeed;
	/// <summary>
	/// 5f
	/// </summary>
	public float Zoomfactor;

	void Start () {
		instance = this;
		CameraPosition = new Vector3 (0, 0, -10);
		transform.position = CameraPosition;
		ZoomSpeed = 3;
		Zoomfactor = 5f;
	}



	void Update () 
	{
		// At speed 3 and 60 fps, each frame closes 5% of the remaining gap.
		tk2dCamera.Instance.ZoomFactor =Mathf.Lerp(tk2dCamera.Instance.ZoomFactor,Zoomfactor, ZoomSpeed * Time.deltaTime);
		transform.position = Vector3.Lerp (transform.position, CameraPosition, ZoomSpeed * Time.deltaTime);
	}
}
