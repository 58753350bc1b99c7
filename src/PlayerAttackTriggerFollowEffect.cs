/*
 * Applies stored damage and knockdown to whatever enters this 2D trigger, chosen by tag: "E"
 * enemies take damage and knockdown, "O" objects get OnHit, and "B" boss triggers forward damage
 * to their boss. Init should run first, since the fields otherwise stay at zero.
 */
using PathologicalGames;
using UnityEngine;

public class PlayerAttackTriggerFollowEffect : MonoBehaviour
{
    public float Dam;
    public float Knockdown;
    public bool IsUltimate;

    public void Init(float dam = 0, float knockdown = 0, bool isUltimate = false)
    {
        Debug.Log("初始化:          " + dam + " ----------------- " + isUltimate.ToString());
        Dam = dam;
        Knockdown = knockdown;
        IsUltimate = isUltimate;
    }

    public void OnTriggerEnter2D(Collider2D obj)
    {
        if (obj.tag.Equals("E"))
        {
            Enemy enemy = obj.GetComponent<Enemy>();
            // Passes false as the second argument, where the circle check passes true.
            enemy.HitDam(Dam, false, IsUltimate);
            enemy.EnemyKnockdown(Knockdown);

            PageManager.Instance.HitControl.UpdateText();
        }
        else if (obj.tag.Equals("O"))
        {
            obj.GetComponent<BaseObj>().OnHit();
        }
        else if (obj.tag.Equals("B") && obj.GetComponent<BossTrigger>() != null)
        {
            // The boss hit ignores IsUltimate and always passes false as the third argument.
            obj.GetComponent<BossTrigger>().Boss.HitDam(Dam, false, false);
            PageManager.Instance.HitControl.UpdateText();
        }
    }
}
