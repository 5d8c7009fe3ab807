/*
 * Holds two enums: Facebook sign-in outcomes, and first-run tutorial steps that end in
 * Tutorial_Finished.
 */
using UnityEngine;

public enum FacebookAuthStatus
{
    Success,
    Failed,
    AlreadyExists
}

public enum FirstTimeTutorialType
{
	Tutorial_Race,
	Tutorial_FacebookLogin,
	Tutorial_PlayerName,
	Tutorial_Finished
}
