/// <summary>
/// The effects a random buff or debuff applies in adventure mode.
/// </summary>
public enum ItemKey
{
    DamageEnemy,
    Immortal,
    Frenzy,
    Enery,
    Invisiblity,
    Armor,
    Lockdown,
    Illusion
}
