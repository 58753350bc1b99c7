/// <summary>
/// What a daily-login day, an achievement tier or an event reward pays.
/// </summary>
public enum TypeItems
{
    Gem,
    Sould,
    PlasmaShield,
    JusticeBlade,
    SouksBooster,
    Healthkit,
    Memory,
    Player,
    Exp,
    Item,
    SpecificMemory,
    SpecificPlayer
}
