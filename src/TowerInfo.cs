/*
 * Stores one tower's unlock flag and three upgrade levels, all starting at false or zero, with a
 * copying Clone and increment-only mutators.
 */
using UnityEngine;

[System.Serializable]
public class TowerInfo
{
    public int Id;
    public bool Unlocked = false;
    public int HpLevel = 0;
    public int DamLevel = 0;
    public int FirerateLevel = 0;

    public TowerInfo(int id, bool unlocked = false, int hpLevel = 0, int damLevel = 0, int firerateLevel = 0)
    {
        Id = id;
        Unlocked = unlocked;
        HpLevel = hpLevel;
        DamLevel = damLevel;
        FirerateLevel = firerateLevel;
    }

    public TowerInfo Clone()
    {
        // All five fields are value types, so the copy shares nothing with the original.
        return new TowerInfo(Id, Unlocked, HpLevel, DamLevel, FirerateLevel);
    }

    /// <summary>
    /// 解锁
    /// </summary>
    public void Unlock()
    {
        Unlocked = true;
    }

    /// <summary>
    /// 升级
    /// </summary>
    public void Upgrade()
    {
        // Raises each of the three levels by one; for example, HP, damage and fire-rate levels of
        // 2, 0 and 1 become 3, 1 and 2.
        UpgradeHP();
        UpgradeDamage();
        UpgradeFirerate();
    }

    public void UpgradeHP()
    {
        HpLevel++;
    }
    public void UpgradeDamage()
    {
        DamLevel++;
    }
    public void UpgradeFirerate()
    {
        FirerateLevel++;
    }
}
