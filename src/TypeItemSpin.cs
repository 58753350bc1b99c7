/// <summary>
/// What a lucky-wheel slot pays.
/// </summary>
public enum TypeItemSpin
{
    Gem,
    HealthKit,
    Sould,
    Plasma,
    Bosster,
    Justice,
    RandomMemory
}
