/*
 * Player states with no explicit values, so their order sets each number, starting with Jump at
 * zero.
 */
using UnityEngine;

public enum PlayerStates
{
	Jump,
	Land,
	Dead,
	Bounced,
	WaterSliding,
	Fly,
	Freeze,
	Run,
	Sliding,
	Pushing,
    SuperRun
}
