/*
 * A bullet with its own hit rules: it uses the raw damage field, always passes takeHit true, and
 * can stun the player for stunTime seconds. Its trigger handler fully replaces the base one, so
 * ignoreArmor, GetDamage and the Limit layer check do not apply.
 */
using System.Collections;
using UnityEngine;

public class EnemySpear : EnemyBullet
{
    public bool stun;
    public float stunTime = 1f;

    protected override void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (onceTrigger && triggers.Contains(collider2D))
        {
            return;
        }

        string tag = collider2D.tag;
        if (tag.Equals("P"))
        {
            if (PlayerController.Instance.State.IsDashing)
                return;

            PlayerController.Instance.TakeDamFromEnemy(owner, this.damage, true);

            if (stun)
            {
                if (PlayerController.Instance != null)
                    PlayerController.Instance.StartCoroutine(Stun(PlayerController.Instance, stunTime));
            }

            if (disableOnTrigger)
            {
                this.Collect();
            }
        }
        else if (tag.Equals("T"))
        {
            DefenseModeController.Instance.CurTower.TakeDam(this.damage);
            if (disableOnTrigger)
            {
                this.Collect();
            }
        }

        if (onceTrigger)
        {
            triggers.Add(collider2D);
        }
    }

    private IEnumerator Stun(PlayerController playerController, float time)
    {
        var passedTime = 0f;

        playerController.StopAttack();
        playerController.StopRun();
        playerController.StopSkill();
        playerController.StopXXHXSkill();
        MonoBehaviour[] monoBehaviours = playerController.GetComponents<MonoBehaviour>();
        // Disabling these components, PlayerController included, does not stop this coroutine,
        // because Unity keeps coroutines running on disabled behaviours. All of them are
        // re-enabled after time seconds of scaled frame time.
        SetEnable(monoBehaviours,false);

        while (passedTime < time)
        {
            passedTime += Time.deltaTime;
            yield return null;
        }
        SetEnable(monoBehaviours,true);
    }

    private void SetEnable(MonoBehaviour[] monoBehaviours, bool enabled)
    {
        foreach (var mono in monoBehaviours)
        {
            mono.enabled = enabled;
        }
    }
}
