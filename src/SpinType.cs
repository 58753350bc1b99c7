/// <summary>
/// What a spin item of SpinData pays; the kinds of the lucky wheel's slots.
/// </summary>
public enum SpinType
{
    Gem,
    HealthKit,
    Sould,
    Plasma,
    Bosster,
    Justice,
    RandomMemory
}
