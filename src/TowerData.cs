/*
 * Keeps a serializable list of per-tower progress records keyed by Id. Add refuses duplicate Ids,
 * and the class offers lookup, deep copy, unlock and HP-level upgrade by Id, all of which go
 * through GetTower's linear search of Datas.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TowerData
{
    public List<TowerInfo> Datas = new List<TowerInfo>();

    public void Add(TowerInfo info)
    {
        // A duplicate Id is dropped silently, so the first record added for an Id wins.
        if (GetTower(info.Id, false) != null)
        {
            return;
        }
        Datas.Add(info);
    }

    public TowerData Clone()
    {
        TowerData data = new TowerData();
        // Each record is cloned, so later edits to the copy leave this list's records untouched.
        foreach (var item in Datas)
        {
            data.Datas.Add( item.Clone());
        }
        return data;
    }
    public TowerInfo GetTower(int id, bool log = true)
    {
        var info = Datas.Find(i => i.Id == id);
        if (info == null && log)
        {
            return null;
        }
        return info;
    }

    /// <summary>
    /// 已解锁
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool Unlocked(int id)
    {
        return GetTower(id)==null ? false : GetTower(id).Unlocked;
    }

    /// <summary>
    /// 解锁
    /// </summary>
    /// <param name="id"></param>
    public void Unlock(int id)
    {
        GetTower(id).Unlock();
    }

    /// <summary>
    /// 兵营升级
    /// </summary>
    /// <param name="id"></param>
    public void UpgradeHP(int id)
    {
        GetTower(id).UpgradeHP();

    }
}
