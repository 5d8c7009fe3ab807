/*
 * Award kinds are kept as string constants rather than an enum, so they are compared by value.
 */
using UnityEngine;

public static class AwardTypeEnum
{
	public const string Gem = "GEM";
	public const string Coin = "COIN";
	public const string Trophy = "TROPHY";
}
