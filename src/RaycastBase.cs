using UnityEngine;

/// <summary>
/// Base of the components that probe the level with rays and turn left or right.
/// </summary>
public class RaycastBase : MonoBehaviour
{
    public bool IsFacingLeft { get; set; }

    /// <summary>
    /// Casts one 2D ray against the mask and draws it in the scene view in the given colour.
    /// </summary>
    public static RaycastHit2D RayCast(Vector2 rayOriginPoint, Vector2 rayDirection, float rayDistance, LayerMask mask, Color color)
    {
        Debug.DrawRay(rayOriginPoint, rayDirection * rayDistance, color);
        return Physics2D.Raycast(rayOriginPoint, rayDirection, rayDistance, mask);
    }
}
