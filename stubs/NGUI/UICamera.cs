// Stand-in for the NGUI plug-in: UICamera, the camera component that turns mouse and touch input into
// interface events. With useMouse and useTouch both false it takes no taps (the start's `click` checks
// these on every UICamera in the scene).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public bool useMouse = true;
	public bool useTouch = true;
	public bool allowMultiTouch = true;
}
