/// <summary>
/// Condition a random buff entry checks.
/// </summary>
public enum RNGConditionType
{
}
