/// <summary>
/// Tab indexes of the shop that other pages open directly; the values match the 2 and 3 that
/// PageManager passes for the coin and gem shops.
/// </summary>
public enum ShopItemType
{
    Soul = 2,
    Gem = 3
}
