/*
 * Deals Dam to the player, credited to the owner given through SetOwner, on any 2D trigger contact
 * unless the player is dashing.
 */
using UnityEngine;

public class Enemy8Bullet : MonoBehaviour
{
    public int Dam = 5;
    private Enemy owner;
    public void SetOwner(Enemy owner)
    {
        this.owner = owner;
    }

    private void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (PlayerController.Instance.State.IsDashing) return;
        PlayerController.Instance.TakeDamFromEnemy(owner, Dam, true);
    }
}
