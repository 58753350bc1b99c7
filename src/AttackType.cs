using System;

/// <summary>
/// The hero's attacks as flags, so a set of owned combos or slow-motion choices fits in one value.
/// The values are saved as ints, so their order must not change.
/// </summary>
[Flags]
public enum AttackType
{
    None = 0,
    GroundAttack1 = 1 << 0,
    GroundAttack2 = 1 << 1,
    GroundAttack3 = 1 << 2,
    AirAttack1 = 1 << 3,
    AirAttack2 = 1 << 4,
    AirAttack3 = 1 << 5,
    Dash = 1 << 6,
    DashAttack = 1 << 7,
    XXDAttack = 1 << 8,
    XXHXAttack = 1 << 9,
    Hold = 1 << 10,
    HoldRelease = 1 << 11,
    Ultimate = 1 << 12
}
