/// <summary>
/// Spine states of the mini-bosses: the enemy states plus the second and third attacks.
/// </summary>
public class MiniBossAnimation : EnemyAnimation
{
    public void SetAttack2State()
    {
        this.SetAnimation("Attack_02", false);
    }

    public void SetAttack3State()
    {
        this.SetAnimation("Attack_03", false);
    }
}
