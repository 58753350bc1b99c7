/*
 * Each frame, runs two circle overlap checks around the object on LayerCheck. Every hit within
 * BigRange is told the player is near, and every hit within SmallRange is collected, which assumes
 * each hit carries a Coin component.
 */
using UnityEngine;

public class PlayerItemDetect : MonoBehaviour
{
    public LayerMask LayerCheck;
    public float BigRange;
    public float SmallRange;
    public Color SmallColor;
    public Color BigColor;

    Transform _transform;
    RaycastHit2D[] _hits;
    int leng;
    int i;

    void Start()
    {
        _transform = transform;
    }

    void Update()
    {
        // With a zero direction the cast does not move, so this finds the colliders overlapping a
        // circle of BigRange.
        _hits = Physics2D.CircleCastAll(_transform.position, BigRange, Vector2.zero, 1, LayerCheck);
        leng = _hits.Length;
        if (leng > 0)
        {
            for (i = 0; i < leng; i++)
            {
                _hits[i].collider.GetComponent<Coin>().TriggerWithPlayerRegion();
            }
        }

        // If SmallRange is below BigRange, coins found here were also hit by the first cast in the
        // same frame, so they are notified before they are collected.
        _hits = Physics2D.CircleCastAll(_transform.position, SmallRange, Vector2.zero, 1, LayerCheck);
        leng = _hits.Length;
        if (leng > 0)
        {
            for (i = 0; i < leng; i++)
            {
                _hits[i].collider.GetComponent<Coin>().CollectCoin();
            }
        }
    }
}
