/// <summary>
/// The currency a price is paid in.
/// </summary>
public enum Currency
{
    Soul,
    Gem,
    Memory
}
