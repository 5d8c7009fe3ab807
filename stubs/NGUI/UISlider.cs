// Stand-in for the NGUI plug-in: UISlider, a bar holding a value from 0 to 1 (sliderValue, the old name src uses).
using UnityEngine;

public class UISlider : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	public float sliderValue
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
