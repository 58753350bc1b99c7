/*
 * Moves an enemy bullet that is parented to an enemy with EnemyMove. On enable it is placed 2
 * units ahead and a quarter unit up, flipped to the enemy's facing, and tweened 20 units forward
 * over 5 seconds before deactivating itself. Hitting the player, the tower or a Limit-layer
 * collider ends the tween early.
 */
using DG.Tweening;
using UnityEngine;

public class WaveBullet : EnemyBullet
{

    int direction;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Requires the parent to carry EnemyMove; -1 means facing left.
        direction = this.transform.parent.gameObject.GetComponent<EnemyMove>().IsFacingLeft ? -1 : 1;
        transform.position = transform.parent.position + Vector3.up / 4 + Vector3.right * 2 * direction;
        MoveToTarget();
    }

    protected override void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (collider2D.tag.Equals("P"))
        {
            if (PlayerController.Instance.State.IsDashing) this.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            else this.gameObject.GetComponent<BoxCollider2D>().enabled = true;
            if (ignoreArmor) PlayerController.Instance.TakeDam(null, this.GetDamage(), takeHit, true);
            else PlayerController.Instance.TakeDamFromEnemy(null, this.GetDamage(), takeHit);
            ResetState();
        }
        else if (collider2D.tag.Equals("T"))
        {
            DefenseModeController.Instance.CurTower.TakeDam(this.GetDamage());
            ResetState();
        }
        else if (collider2D.gameObject.layer.Equals(LayerMask.NameToLayer("Limit")))
        {
            ResetState();
        }
        if (onceTrigger) triggers.Add(collider2D);
    }


    void MoveToTarget()
    {
        Vector3 from = transform.localScale;
        // Sets the sprite's x scale to ±1 so it points along the travel direction.
        from.x = direction == 1 ? 1 : -1;
        transform.localScale = from;

        // Facing left from x 4, the bullet tweens to x -16.
        transform.DOMoveX(transform.position.x + 20*direction, 5f).OnComplete(() => this.gameObject.SetActive(false));

    }

    void ResetState()
    {
        // Completing while killing fires OnComplete, so the bullet is deactivated at once.
        transform.DOKill(true);
    }

}
