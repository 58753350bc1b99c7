/// <summary>
/// The platform DifferentSystemBase handles events for; None until it is resolved.
/// </summary>
public enum SystemType
{
    None,
    IOS,
    Andriod,
}
