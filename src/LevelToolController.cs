using UnityEngine;

/// <summary>
/// Draws a NumRow by NumColl grid of screen-sized cells in the Scene view, starting at the world
/// origin.
/// </summary>
public class LevelToolController : MonoBehaviour
{
    public int NumRow = 3;
    public int NumColl = 10;
    public float ScreenWidth = 12.8f;
    public float ScreenHeight = 7.2f;
    public Color LineColor;

    void OnDrawGizmos()
    {
        DrawScreenGrid();
    }

    void DrawScreenGrid()
    {
        // Horizontal lines
        Gizmos.color = LineColor;
        Vector3 point1 = Vector3.zero, point2 = Vector3.zero;
        // Uses <= so both outer edges are drawn: 3 rows give 4 horizontal lines.
        for (int i = 0; i <= NumRow; i++)
        {
            point1.x = 0;
            // Each horizontal line spans the full grid width, e.g. 12.8 * 10 = 128 units.
            point2.x = ScreenWidth * NumColl;

            point2.y = point1.y = i * ScreenHeight;

            Gizmos.DrawLine(point1, point2);
        }
        // Vertical lines
        for (int j = 0; j <= NumColl; j++)
        {

            // Each vertical line spans the full grid height, e.g. 7.2 * 3 = 21.6 units.
            point2.y = ScreenHeight * NumRow;

            point1.y = 0;
            point1.x = point2.x = j * ScreenWidth;
            Gizmos.DrawLine(point1, point2);
        }
    }

}
