/// <summary>
/// What one amount of a pack gives (PackData.AmountType.Type). No script names a member of it
/// yet; the pack data holds the values.
/// </summary>
public enum PackType
{
}
