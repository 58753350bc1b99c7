/// <summary>
/// The hero's combos, one for each ComboInfo of ComboData.
/// </summary>
public enum ComboType
{
    XXX,
    DX,
    XXH,
    XXD,
    XH,
    Ulti
}
