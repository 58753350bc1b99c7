/*
 * Makes a SpriteRenderer's drawn size taller than its sprite by a given height.
 */
using UnityEngine;

public class SpriteSlideMode : MonoBehaviour
{
    public SpriteRenderer slider;
    public void Init(float heigh)
    {
        Vector2 size = slider.sprite.GetSizeSprite();
        slider.size = size + Vector2.up * heigh;
    }
}
