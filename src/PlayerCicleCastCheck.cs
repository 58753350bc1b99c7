/*
 * Area hit check: Init stores damage values and starts RunCheck, which plays a sound and then,
 * five times at 0.1 s intervals, finds colliders in a circle around this object and passes each
 * one to Check. A target that stays inside the circle is hit on every pass, so up to five times.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class PlayerCicleCastCheck : MonoBehaviour
{
    public LayerMask LayerCheck;
    public float Radius = 10;
    public float Dam;
    public float Knockdown;
    public bool IsUltimate;

    public void Init(float dam = 0, float knockdown = 0, bool isUltimate = false)
    {
        Dam = dam;
        Knockdown = knockdown;
        IsUltimate = isUltimate;
        StartCoroutine(RunCheck());
    }

    IEnumerator RunCheck()
    {
        WaitForSeconds w = new WaitForSeconds(0.1f);

        SoundController.PlaySoundEffect(SoundController.Instance.UltimateCharacter5_1);

        // Waits after every pass, including the last, so five passes span about 0.5 s.
        for (int i = 0; i < 5; i++)
        {
            // A zero direction means the cast reports only colliders already overlapping the
            // circle at the current position.
            RaycastHit2D[] HitInformation = Physics2D.CircleCastAll(transform.position, Radius, Vector2.zero, 1);
            for (int j = 0; j < HitInformation.Length; j++)
            {
                Check(HitInformation[j].collider);
            }

            yield return w;
        }
    }

    public void Check(Collider2D obj)
    {
        if (obj.tag.Equals("E"))
        {
            Enemy enemy = obj.GetComponent<Enemy>();
            // Passes true as the second argument, unlike the follow-effect trigger.
            enemy.HitDam(Dam, true, IsUltimate);
            enemy.EnemyKnockdown(Knockdown);

            PageManager.Instance.HitControl.UpdateText();
        }
        else if (obj.tag.Equals("O"))
        {
            obj.GetComponent<BaseObj>().OnHit();
        }
        else if (obj.tag.Equals("B") && obj.GetComponent<BossTrigger>() != null)
        {
            // The boss gets true as the third argument whatever IsUltimate holds.
            obj.GetComponent<BossTrigger>().Boss.HitDam(Dam, false, true);
            PageManager.Instance.HitControl.UpdateText();
        }
    }
}
