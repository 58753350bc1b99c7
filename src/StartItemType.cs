/// <summary>
/// What a card on the start page offers.
/// </summary>
public enum StartItemType
{
    Weapon
}
