/// <summary>
/// What one amount of a pack gives (PackData.AmountType.Type): souls, gems, memory pieces, or an
/// item (GameData.GrantPack).
/// </summary>
public enum PackType
{
    Soul,
    Gem,
    Memory,
    Hp,
    Dam
}
