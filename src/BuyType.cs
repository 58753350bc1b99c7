/// <summary>
/// How an item is paid for: soul, gems, or an in-app purchase.
/// </summary>
public enum BuyType
{
    Soul,
    Gem,
    Iap
}
