// Stand-in for the NGUI plug-in: UIToggle, a check box (isChecked, the old name src uses); a click flips it.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	[SerializeField] bool mIsActive = false;

	public bool isChecked
	{
		get { return mIsActive; }
		set { mIsActive = value; }
	}

	void OnClick()
	{
		if (enabled) mIsActive = !mIsActive;
	}
}
