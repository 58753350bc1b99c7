using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Platform that flashes when the player lands on it, vanishes for 3 seconds, then returns.
/// </summary>
public class TempStair : MonoBehaviour
{
    private SpriteRenderer sprite;
    private Collider2D coll;
    private bool effecting;

    private void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
        coll = GetComponent<Collider2D>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform == PlayerController.Instance.transform)
        {
            StartCoroutine(DoEffect());
        }
    }

    IEnumerator DoEffect()
    {
        // Guards against restarting while a flash cycle is running.
        if (effecting) yield break;

        effecting = true;

        for (int i = 0; i < 5; i++)
        {
            // i % 2 alternates alpha 0,1,0,1,0, so the sprite ends invisible before being
            // disabled; it comes back opaque.
            sprite.color = new Color(1f, 1f, 1f, i % 2);
            yield return new WaitForSeconds(0.5f);
        }

        // The collider and the sprite go off, not the object: disabling the object would stop
        // this coroutine before the stair comes back.
        coll.enabled = false;
        sprite.enabled = false;
        yield return new WaitForSeconds(3f);
        effecting = false;
        sprite.color = Color.white;
        sprite.enabled = true;
        coll.enabled = true;
    }
}
