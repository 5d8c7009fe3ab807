// Stand-in for the NGUI plug-in: UISlider, a bar holding a value from 0 to 1 (old name sliderValue, new name value).
using UnityEngine;

public class UISlider : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}

	public float sliderValue
	{
		get { return value; }
		set { this.value = value; }
	}
}
