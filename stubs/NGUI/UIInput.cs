// Stand-in for the NGUI plug-in: UIInput, a text field (text, new name value); the start's `type` fills it.
// The typed text is shown on its label.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;

	[SerializeField] string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			if (label != null) label.text = mValue;
		}
	}

	public string text
	{
		get { return value; }
		set { this.value = value; }
	}
}
