/// <summary>
/// Kind of change a random buff makes to a value.
/// </summary>
public enum RNGBuffType
{
}
