/*
 * Challenge kinds are string constants whose values match their names exactly.
 */
using UnityEngine;

public static class ChallengeTypeEnum
{
	public const string SingleRace = "SingleRace";
	public const string MultiRace = "MultiRace";
}
