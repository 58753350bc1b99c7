using UnityEngine;

/// <summary>
/// Base of the adventure mini-bosses. Stats come from GameData.MiniBossData by MiniBossType; the
/// attack loop is each boss's Attack, which draws its steps from the shared random pickers.
/// </summary>
public class MiniBossController : BossController
{
    /// <summary>
    /// Move (true) or wait (false). The pickers are static, so every mini-boss draws from the same
    /// bags.
    /// </summary>
    protected static readonly ShuffleBag<bool> idleMove = new ShuffleBag<bool>(new[] { true, false });
    /// <summary>
    /// Attack 1 or 2.
    /// </summary>
    protected static readonly ShuffleBag<int> attack12 = new ShuffleBag<int>(new[] { 1, 2 });
    /// <summary>
    /// Attack 1, 2 or 3.
    /// </summary>
    protected static readonly ShuffleBag<int> attack123 = new ShuffleBag<int>(new[] { 1, 2, 3 });

    [SerializeField]
    private MiniBossType miniBossType;

    public MiniBossType MiniBossType
    {
        get
        {
            return miniBossType;
        }
    }

    public float Damage3 { get; protected set; }

    protected MiniBossAnimation miniBossAnimation;
    /// <summary>
    /// The attack now playing; contact triggers and animation events read it to pick the damage.
    /// </summary>
    protected AttackAction currentAttack;

    public override void Awake()
    {
        base.Awake();
        miniBossAnimation = GetComponent<MiniBossAnimation>();
    }

    /// <summary>
    /// Every stat is the level row multiplied by scale, read from MiniBossData by the int value of
    /// MiniBossType.
    /// </summary>
    public override void BuildStat(int levelIndex = 0, float scale = 1)
    {
        var data = SingletonBind<GameData>.Instance.MiniBossData.MiniBosses[(int)MiniBossType].Data[levelIndex];
        HpBase = data.Hp * scale;
        MaxHP = data.Hp * scale;
        Armor = data.Armor * scale;
        CritRate = data.Crit * scale;
        Damage1 = data.Damage1 * scale;
        Damage2 = data.Damage2 * scale;
        Damage3 = data.Damage3 * scale;
        DropSoul = data.DropSoul * scale;
        Knockdown_P = data.Knockdown_P * scale;
        Knockdown_H = data.Knockdown_H * scale;
        Score = (int)(data.Score * scale);
        Soul_V1 = data.Soul_V1 * scale;
        Soul_V2 = data.Soul_V2 * scale;
        Soul_X1 = data.Soul_X1 * scale;
        Soul_X2 = data.Soul_X2 * scale;
        CurrentHp = MaxHP;
    }
}
