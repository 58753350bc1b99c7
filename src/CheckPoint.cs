/*
 * A one-shot trigger: enabling restores the normal animation and the collider, and the first
 * collider to enter plays the active animation, turns the collider off and stores this position as
 * the player's checkpoint.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    public bool IsActive;
    public virtual void OnEnable()
    {
        IsActive = false;
        GetComponent<Animator>().Play("Normal");
        GetComponent<Collider2D>().enabled = true;
    }

    public virtual void OnTriggerEnter2D(Collider2D coll)
    {
        if (IsActive) return;
        IsActive = true;
        GetComponent<Animator>().enabled = true;
        GetComponent<Animator>().Play("Active");
        GetComponent<Collider2D>().enabled = false;
        PlayerController.Instance.SetCheckPointPosition(transform.position);
    }
}
