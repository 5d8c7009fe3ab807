/*
 * Modes for carrying movement into a jump, where None is the default zero value.
 */
using UnityEngine;

public enum MovementTransferOnJump
{
    None,
    InitTransfer,
    PermaTransfer,
    PermaLocked,
}
