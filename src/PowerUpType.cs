/*
 * Pickup states reuse CharacterState's numbering 0–4; also lists the three power-up kinds.
 */
using UnityEngine;

public enum PickupCharacterState
{
    Idle = 0,
    Walking = 1,
    Trotting = 2,
    Running = 3,
    Jumping = 4,

}

public enum PowerupType
{
    TimeReset,
    GongerVision,
    WindStomper
};
