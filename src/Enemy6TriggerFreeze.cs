/*
 * Applies the freeze hitbox: colliders tagged "P" stun the player unless dashing, and those tagged
 * "T" damage the current tower by the linked controller's Damage1.
 */
using UnityEngine;

public class Enemy6TriggerFreeze : MonoBehaviour
{
    [SerializeField] Enemy6Controller E6;
    private void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (collider2D.tag.Equals("P"))
        {
            if (PlayerController.Instance.State.IsDashing) return;
            PlayerController.Instance.State.IsStun = true;
        }
        else if (collider2D.tag.Equals("T"))
        {
            DefenseModeController.Instance.CurTower.TakeDam(E6.Damage1);
        }
    }
}
