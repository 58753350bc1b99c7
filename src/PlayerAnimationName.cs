/// <summary>
/// The heroes' Spine animation names, which every hero's skeleton shares, and their lengths. A
/// length is read from the skeleton of the hero in play, so it is that hero's own.
/// </summary>
public static class PlayerAnimationName
{
    public const string Idle = "Idle";
    public const string Run = "Run";
    public const string Jump = "Jump";
    public const string Dash = "Dash";
    public const string TakeHit = "TakeHit";
    public const string Knockdown = "Knockdown";
    public const string Die = "Die";

    public const string GroundAttack1 = "X";
    public const string GroundAttack2 = "X-X";
    public const string GroundAttack3 = "X-X-X";
    public const string JumpAttack1 = "Jump_X";
    public const string JumpAttack2 = "Jump_X-X";
    public const string JumpAttack3 = "Jump_X-X-X";

    public const string DX = "D-X";
    public const string XXD = "X-X-D";
    public const string XHLoop = "X-H_Loop";
    public const string XHEnd = "X-H_End";
    public const string XXHXLoop = "X-X-H-X_Loop";
    public const string XXHXEnd = "X-X-H-X_End";
    public const string Ulti = "Ulti";
    public const string UltiEnd = "Ulti_End";

    public static float DXDuration => GetDuration(DX);
    public static float XXDDuration => GetDuration(XXD);
    public static float XHEndDuration => GetDuration(XHEnd);
    public static float XXHXEndDuration => GetDuration(XXHXEnd);
    public static float UltiDuration => GetDuration(Ulti);
    public static float UltiEndDuration => GetDuration(UltiEnd);
    public static float TakeHitDuration => GetDuration(TakeHit);
    public static float KnockdownDuration => GetDuration(Knockdown);

    /// <summary>
    /// Length in seconds of the named animation of the hero in play; 0 when its skeleton has none
    /// of that name.
    /// </summary>
    public static float GetDuration(string animationName)
    {
        var animation = PlayerController.Instance.Attack.Ani.Skeleton.Data.FindAnimation(animationName);
        return animation != null ? animation.Duration : 0f;
    }
}
