/// <summary>
/// Ground cells of a generated map, as GenerateMapController writes them into the grid: -1 marks
/// the start, the end and the edges beside holes, 1 the walked path and 2 the filled hole columns.
/// </summary>
public enum PointType
{
    borderTop = -1,
    tile = 1,
    borderBottom = 2
}
