/*
 * Divides a sprite's pixel rect size by 100; for example, 250×50 px gives 2.5×0.5.
 */
using UnityEngine;

public static class SpriteExtension
{
    public static Vector2 GetSizeSprite(this Sprite sprite)
    {
        return sprite.rect.size / 100;
    }
}
