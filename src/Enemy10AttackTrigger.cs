using UnityEngine;

public class Enemy10AttackTrigger : MonoBehaviour
{
    public Enemy10Controller Controller;

    public int TriggerIndex;

    public void OnTriggerEnter2D(Collider2D collider2)
    {
        // Only objects tagged "P" pass. The collider's transform is passed as the target.
        if (collider2.tag == "P")
        {
            Controller.TriggerEnter(TriggerIndex, collider2.transform);
        }
    }
}
