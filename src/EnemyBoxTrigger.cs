/*
 * Forwards every 2D trigger entry to its EnemyController with index 0.
 */
using UnityEngine;

public class EnemyBoxTrigger : MonoBehaviour
{
    public EnemyController Controller;

    void OnTriggerEnter2D(Collider2D coll)
    {
        Controller.TriggerEnter(0, coll.transform);
    }
}
