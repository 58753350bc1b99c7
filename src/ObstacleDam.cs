using UnityEngine;

/// <summary>
/// A hurting obstacle (saw, trap). Enemies look for it ahead of them to jump over it; an enemy that
/// touches it dies, and the player takes an obstacle hit.
/// </summary>
public class ObstacleDam : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("E"))
        {
            coll.GetComponent<Enemy>().KillEnemy(true);
        }
        else if (coll.CompareTag("P"))
        {
            PlayerController.Instance.PlayerHitObstacle(false);
        }
    }
}
