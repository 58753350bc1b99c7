/// <summary>
/// The kind of a property change in SolveChanges: a flat value or a multiplier, at the base, add
/// or queue stage.
/// </summary>
public enum TypeBase
{
    BaseValue,
    BaseMulti,
    AddValue,
    AddMulti,
    QueueValue,
    QueueMulti
}
