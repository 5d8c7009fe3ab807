using UnityEngine;

/// <summary>
/// Empty lifecycle methods; only the static ShowAd needs no instance.
/// </summary>
public class ChartBoostAdHandler : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public static void ShowAd(System.Action callback)
	{
    }
}
