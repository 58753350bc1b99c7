/// <summary>
/// Platform cells of a generated map. The values are the numbers GenerateMapController writes into
/// the grid: sky steps 3 to 5 and elevators 6.
/// </summary>
public enum PlatformObject
{
    stair = 3,
    tempStair = 4,
    movingStair = 5,
    elevator = 6
}
