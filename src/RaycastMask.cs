/*
 * Lets a UI Image take clicks only where its sprite is not transparent. The canvas raycaster calls
 * IsRaycastLocationValid, which maps the screen point into the rect and then onto the sprite's
 * texture pixels. The hit is accepted when that pixel's alpha is above zero. Start must run first
 * to copy the sprite.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter
{
    Sprite _sprite;
    void Start()
    {
        _sprite = GetComponent<Image>().sprite;

        _sprite = Sprite.Create(_sprite.texture, _sprite.textureRect, new Vector2(0.5f, 0.5f));
    }

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        RectTransform rt = (RectTransform)transform;
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
        (RectTransform)transform, sp, eventCamera, out localPos);
        // Normalizes the point to 0..1 across the rect whatever the pivot is: with pivot 0.5,
        // width 200 and local x 50, (50+100)/200 = 0.75.
        Vector2 pivotBasedPos = new Vector2(
        (localPos.x + rt.pivot.x * rt.rect.width) / rt.rect.width,
        (localPos.y + rt.pivot.y * rt.rect.height) / rt.rect.height);

        Rect rect = _sprite.textureRect;
        int x = Mathf.FloorToInt(rect.x + (rect.width * pivotBasedPos.x));
        int y = Mathf.FloorToInt(rect.y + (rect.height * pivotBasedPos.y));

        try
        {
            return _sprite.texture.GetPixel(x, y).a > 0;
        }
        catch (UnityException)
        {
            Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
            Destroy(this);
            return false;
        }
    }
}
