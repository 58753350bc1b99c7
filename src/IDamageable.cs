/// <summary>
/// Anything DamageInfo can compute a hit against.
/// </summary>
public interface IDamageable
{
    float Armor { get; }
    float CurrentHp { get; }
    float MaxHP { get; }
}
