/*
 * Trigger on an Enemy2 shield that knocks the player back with force 200 when the player enters on
 * the side the owner faces. A per-instance cooldown of 2 seconds, restored by ResetKnockBack,
 * limits it to one knockback per period.
 */
using System;
using UnityEngine;

public class Enemy2Knockback : MonoBehaviour
{
    private float knockingBackPlayer = 0f;   // set = 0 là được
    bool allowKnockBackPlayer = true;

    PlayerController player;
    [SerializeField] Enemy2Controller enemyOwner;

    void Awake()
    {
        player = PlayerController.Instance;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (enemyOwner != null && player != null && collision.tag.Equals("P"))
        {
            CheckPlayerKnockedBackByShield();
        }
    }

    void CheckPlayerKnockedBackByShield()
    {
        if (!allowKnockBackPlayer) return;

        float direction = player.transform.position.x - transform.position.x;

        // A positive direction means the player is to the right. Example: facing left with the
        // player 1 unit to the left gives knockback direction -1.
        if (enemyOwner.Move.IsFacingLeft && direction < 0
            || !enemyOwner.Move.IsFacingLeft && direction > 0)
        {
            KnockBackPlayer(direction > 0 ? 1 : -1, 7f, 2f);
        }
    }

    private void KnockBackPlayer(int direction, float defaultVelo, float timeReset)
    {
        player.KnockBack(200, direction);
        // ResetKnockBack is called by name, so renaming it breaks the cooldown reset.
        Invoke("ResetKnockBack", timeReset);
        allowKnockBackPlayer = false;
    }

    private void ResetKnockBack()
    {
        knockingBackPlayer = 0;
        allowKnockBackPlayer = true;
    }
}
