/// <summary>
/// Danger cells of a generated map, as GenerateMapController writes them into the grid: traps 8,
/// saws 9 and hidden traps 10.
/// </summary>
public enum DangerObject
{
    trap = 8,
    saw = 9,
    hideTrap = 10
}
