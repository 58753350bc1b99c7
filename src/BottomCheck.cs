/*
 * On a 2D collision, kills an object tagged "E" through its Enemy component, or reports an
 * obstacle hit for one tagged "P".
 */
using UnityEngine;

public class BottomCheck : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.CompareTag("E"))
        {
            collision.gameObject.GetComponent<Enemy>().KillEnemy(true, true);
        }
        else if (collision.transform.CompareTag("P"))
        {
            PlayerController.Instance.PlayerHitObstacle(true);
        }
    }
}
