/*
 * Serializable description of one hit: its damage type and amount, crit and skip-take-hit flags,
 * and the attacker. The attacker is left out of serialization and supplied again through the
 * copying constructor.
 */
using System;
using UnityEngine;

[Serializable]
public struct DamageInfo
{
    public DamageType damageType;
    public float damage;
    public bool isCrit;
    public bool irgoneTakeHit;
    [NonSerialized]
    public GameObject attacker;

    public DamageInfo(DamageType damageType, float damage, bool isCrit, bool irgoneTakeHit, GameObject attacker)
    {
        this.damageType = damageType;
        this.damage = damage;
        this.isCrit = isCrit;
        this.irgoneTakeHit = irgoneTakeHit;
        this.attacker = attacker;
    }

    public DamageInfo(DamageInfo damageInfo, GameObject attacker) : this(damageInfo.damageType, damageInfo.damage, damageInfo.isCrit, damageInfo.irgoneTakeHit, attacker)
    {
    }

    /// <summary>
    /// Flat subtracts armor, the percent types multiply by current or max HP, and Standard uses the
    /// amount as is. Negative results clamp to 0, and unlisted types give 0. For example, Flat 30
    /// against armor 40 gives 0, and PercentCurHP 0.1 at 500 HP gives 50.
    /// </summary>
    public float CalulatorDamage(IDamageable damageable)
    {
        float damage = 0;
        switch (damageType)
        {
            case DamageType.Flat:
                damage = this.damage - damageable.Armor;
                break;
            case DamageType.PercentCurHP:
                damage = this.damage * damageable.CurrentHp;
                break;
            case DamageType.PercentMaxHP:
                damage = this.damage * damageable.MaxHP;
                break;
            case DamageType.Standard:
                damage = this.damage;
                break;
        }
        if (damage < 0)
        {
            damage = 0;
        }

        return damage;
    }
}
