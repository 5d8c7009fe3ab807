// Stand-in for the NGUI plug-in: UIToggle, a check box (old name isChecked, new name value); a click flips it.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	[SerializeField] bool mIsActive = false;

	public bool value
	{
		get { return mIsActive; }
		set { mIsActive = value; }
	}

	public bool isChecked
	{
		get { return value; }
		set { this.value = value; }
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}
}
