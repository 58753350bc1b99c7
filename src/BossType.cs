/// <summary>
/// The story bosses. The value indexes BossData.Bosses and the boss icons.
/// </summary>
public enum BossType
{
    Boss1 = 0
}
