/// <summary>
/// How a buff's value is read: Percent of the base, any other unit as a flat amount.
/// </summary>
public enum ValueUnit
{
    Percent
}
