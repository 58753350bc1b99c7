/// <summary>
/// Conversions shared by the reward handlers.
/// </summary>
public static class PublicTools
{
    /// <summary>
    /// Souls one gem is worth.
    /// </summary>
    private const int SoulsPerGem = 100;

    /// <summary>
    /// Souls worth the given number of gems, for rewards paid in souls instead of gems.
    /// </summary>
    public static int GetSoulPriceBaseGem(int gem)
    {
        return gem * SoulsPerGem;
    }
}
