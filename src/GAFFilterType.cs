/*
 * Filter kinds with explicit values; ColorMatrix is 6, so 3 to 5 are left unassigned here.
 */
using UnityEngine;

public enum GAFFilterType
{
	GFT_DropShadow				= 0,
	GFT_Blur					= 1,
	GFT_Glow					= 2,
	GFT_ColorMatrix				= 6,
};
