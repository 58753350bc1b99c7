/// <summary>
/// Consumable items. The shop lists them in this order, so slot 3 of the owned items is Hp.
/// </summary>
public enum ItemGameType
{
    Arrmor,
    Dam,
    Soul,
    Hp
}
