/// <summary>
/// The bonus a title gives while equipped; each one is a PrefData value of the same name.
/// </summary>
public enum TitleFunctionType
{
    CountRandomMemory,
    PercentCritDamage,
    CountBonusEXP,
    CountBonusSoul,
    PercentBonusDmgLightBlade,
    PercentCooldownUlt
}
