/*
 * Keeps the heroes the user owns as SimplePlayerInfo records in a list. Each record holds an id,
 * damage and HP levels and owned attack flags. OwnedPlayerDatas finds records by id, creates them
 * on unlock and changes their levels. When saveImmediate is true, SaveData then hands the whole
 * object to PrefData.OwnedPlayerDatas. GetPlayerData pairs an ownership check with the hero
 * catalog in GameResources, and damage and HP upgrades stop at level 50.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Const;

[System.Serializable]
public class OwnedPlayerDatas
{
    public List<SimplePlayerInfo> Datas = new List<SimplePlayerInfo>();
    /// <summary>
    /// A miss returns null, and with log left true it also writes an error, so silent ownership
    /// checks pass false.
    /// </summary>
    public SimplePlayerInfo GetPlayer(int id, bool log = true)
    {
        var data = Datas.Find(i => i.ID == id);
        if (data == null)
        {
            if (log)
                Debug.LogErrorFormat("Player {0} is locking!", id);
            return null;
        }

        return data;
    }

    public PlayerData GetPlayerData(int id)
    {
        if (GetPlayer(id) == null)
            return null;

        return SingletonFree<GameResources>.Instance.PlayerDatas.GetPlayer(id);
    }

    /// <summary>
    /// Same catalog lookup as GetPlayerData, but with no ownership check.
    /// </summary>
    public PlayerData GetPlayerDataFromAllPlayer(int id)
    {
        return SingletonFree<GameResources>.Instance.PlayerDatas.GetPlayer(id);
    }

    public PlayerLevelInfo GetPlayerInfo(int id, bool useDamageLevel)
    {
        var playerData = GetPlayerData(id);
        if (playerData == null)
            return null;

        return playerData.GetLevel(useDamageLevel ? playerData.CurrentDamageLevel : playerData.CurrentHPLevel);
    }

    public bool Unlocked(int id) => GetPlayer(id, false) != null;

    public void UnlockPlayer(int id, int damageLv = 1, int hpLevel = 1, bool saveImmediate = true)
    {          
        // Unlocking a hero that is already owned does nothing, so its levels are never reset here.
        var pl = GetPlayer(id, false);
        if (pl != null) return;

        pl = new SimplePlayerInfo(id, damageLv, hpLevel);
        Datas.Add(pl);
        if(saveImmediate)
            SaveData();
    }

    public void UpdatePlayer(int id, int damageLv = 1, int hpLevel = 1, bool saveImmediate =true)
    {
        // Uses the logging lookup, so updating an unowned id logs an error. The given levels are
        // stored without bounds checks.
        var pl = GetPlayer(id);
        if (pl == null) return;

        pl.UpdateData(damageLv, hpLevel);
        Logs.LogFormat("Update Player {0}: DamageLv: {1}, HpLv: {2}", id, damageLv, hpLevel);
        if(saveImmediate) SaveData();
    }

    public void UpgradeHP(int playerID, bool saveImmediate = true)
    {
        var pl = GetPlayer(playerID);
        if (pl == null) return;
        pl.UpgradeHP(false);
        if(saveImmediate) SaveData();
    }

    public void UpgradeDamage(int playerID, bool saveImmediate = true)
    {
        var pl = GetPlayer(playerID);
        if (pl == null) return;
        pl.UpgradeDamage(false);
        if (saveImmediate) SaveData();
    }

    public void SaveData()
    {
        PrefData.OwnedPlayerDatas = this;
    }

}
[System.Serializable]
public class SimplePlayerInfo
{
    [SerializeField] int id;
    [SerializeField] int damagelv;
    [SerializeField] int hplv;
    public AttackType OwnedAttackType;
    int Damagelv { get => damagelv; set { damagelv = value; } }
    public SimplePlayerInfo(int id, int damagelv = 1, int hplv = 1)
    {
        this.id = id;
        Damagelv = damagelv;
        this.hplv = hplv;
    }
    public void UpdateData(int damageLv, int hpLv)
    {
        Damagelv = damageLv;
        hplv = hpLv;
    }
    public void UpgradeDamage(bool max = false)
    {
        if (max)
        {
            // max jumps straight to 50. Otherwise the level rises by one and holds at 50: 49
            // becomes 50, and 50 stays 50.
            Damagelv = 50;
            return;
        }
        if (Damagelv >= 50)
            return;

        Damagelv += 1;
    }
    public void UpgradeHP(bool max = false)
    {
        if (max)
        {
            hplv = 50;
            return;
        }
        if (hplv >= 50)
            return;

        hplv += 1;
    }
    public void UpgradeCombo()
    {
        // Assigns rather than ORs, so any earlier flags are replaced by this fixed set.
        OwnedAttackType =AttackType.GroundAttack3 |
                        AttackType.DashAttack |
                        AttackType.XXHXAttack |
                        AttackType.XXDAttack |
                        AttackType.HoldRelease |
                        AttackType.Ultimate;
    }

    public int ID => id;
    public int DamageLevel => Damagelv;
    public int HPLevel => hplv;
    /// <summary>
    /// Integer division: damage level 27 gives combo level 2, and 50 gives 5.
    /// </summary>
    public int ComboLevel => Damagelv / 10;


}
