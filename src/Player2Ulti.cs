/*
 * Acts as a trigger hitbox: colliders tagged E take 300 damage and a 4.5 knockdown, O objects get
 * OnHit, and B bosses take the player's current damage.
 */
using UnityEngine;

public class Player2Ulti : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.tag.Equals("E"))
        {
            var e = coll.GetComponent<Enemy>();
            e.HitDam(300, backDam: false, false);
            e.EnemyKnockdown(4.5f);
        }
        else if ( coll.tag.Equals("O"))
        {
            coll.GetComponent<BaseObj>().OnHit();
        }else if (coll.tag.Equals("B"))
        {
            coll.GetComponent<BossTrigger>().Boss.HitDam(PlayerController.Instance.PlayerDam, false, false);
        }
    }
}
