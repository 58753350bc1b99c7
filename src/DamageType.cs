/// <summary>
/// How DamageInfo turns its damage value into a hit: Flat is reduced by armor, the percent kinds
/// take a fraction of the target's current or max HP, Standard is used as it is.
/// </summary>
public enum DamageType
{
    Flat,
    PercentCurHP,
    PercentMaxHP,
    Standard
}
