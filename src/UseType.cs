/// <summary>
/// Whether a shop item can be used in play (Normal) or is only a gift, which opens the shop when
/// clicked.
/// </summary>
public enum UseType
{
    Normal,
    Gift
}
