/*
 * Limits UI raycast hits to points inside this object's Collider2D, so a clickable area can follow
 * the collider shape instead of its rectangle.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform), typeof(Collider2D))]
public class Collider2DRaycastFilter : MonoBehaviour, ICanvasRaycastFilter
{
    private Collider2D myCollider;
    private RectTransform rectTransform;

    void Awake()
    {
        myCollider = GetComponent<Collider2D>();
        rectTransform = GetComponent<RectTransform>();
    }

    public bool IsRaycastLocationValid(Vector2 screenPos, Camera eventCamera)
    {
        var worldPoint = Vector3.zero;
        // A screen point that cannot map onto the rectangle's plane fails here, and the collider
        // is then not tested.
        var isValid = RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, screenPos, eventCamera, out worldPoint);

        if (isValid)
        {
            isValid = myCollider.OverlapPoint(worldPoint);
        }
        return isValid;
    }

}
