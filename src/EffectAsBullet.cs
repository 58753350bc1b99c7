/*
 * An enemy bullet carried by an effect. With damageOverTime set, it hits on every physics step
 * while overlapping, scaled by deltaTime so damage becomes a per-second rate. Collect returns it
 * to the effect pool.
 */
using UnityEngine;

public class EffectAsBullet : EnemyBullet
{
    [SerializeField]
    private bool damageOverTime;

    public override float GetDamage()
    {
        if (!damageOverTime)
            return base.GetDamage();
        return base.GetDamage() * Time.deltaTime;
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (damageOverTime)
            OnTriggerEnter2D(collision);
    }

    public override void Collect()
    {
        if (gameObject.activeInHierarchy)
            EffectManager.Instance.Spawner.Despawn(transform);
    }
}
