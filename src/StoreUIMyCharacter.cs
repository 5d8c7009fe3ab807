/*
 * Holds references for one store character cell. The store scene reads its Character and sets its
 * sticker and status label.
 */
using UnityEngine;

public class StoreUIMyCharacter : MonoBehaviour {
	public UILabel m_AvatarName;
	public UILabel m_Level;
	public Character m_Character;
	public UISprite m_CharacterSprite;
	public UISprite m_BuySticker;

	public GameObject m_StatusButton;
	public UISprite m_StatusButtonBG;
	public UILabel m_StatusLabel;
	public GameObject m_PriceSection;
}
