/// <summary>
/// What the hero is doing right now. The controller, the attacks, the input and the enemies all
/// read and set these flags.
/// </summary>
public class PlayerState
{
    public bool IsMoveLeft;
    public bool IsMoveRight;
    public bool IsDashing;
    public bool IsAttacking;
    public bool IsJumpAttack;
    /// <summary>
    /// True when the next attack may start, cutting the one that plays.
    /// </summary>
    public bool CanSwitchAttack = true;
    /// <summary>
    /// True just after a dash: an attack now is the dash attack.
    /// </summary>
    public bool CanDashAttack;
    public bool CanMoveOnAttack;
    public bool IsTakeHit;
    public bool IsKnowndown;
    public bool IsStun;

    public void Reset()
    {
        IsMoveLeft = false;
        IsMoveRight = false;
        IsDashing = false;
        IsAttacking = false;
        IsJumpAttack = false;
        CanSwitchAttack = true;
        CanDashAttack = false;
        CanMoveOnAttack = false;
        IsTakeHit = false;
        IsKnowndown = false;
        IsStun = false;
    }
}
