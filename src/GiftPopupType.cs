/*
 * Gift popup variants: a gift received, a gift being sent, or a gift being requested.
 */
using UnityEngine;

public enum GiftPopupType
{
	Received,
	SendGift,
	RequestGift
}
