/*
 * Holds the icon sprite, name label and description label for one power.
 */
using UnityEngine;

public class PowerIntroItem : MonoBehaviour {
	
	public UISprite m_Power;
	public UILabel m_PowerName;
	public UILabel m_Powerdescription;
	
}
