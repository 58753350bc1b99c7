/*
 * Holds the purchasable pack definitions and decides which ones to offer. A pack is available when
 * PrefData does not mark its key as owned and today falls within its open and end dates. A hero
 * pack also needs at least one of its heroes still locked in GameData. AvailableHeroPacks caches
 * the available hero packs, leaving out the shadow-lady pack, which has its own check, and
 * GetDailyPack rotates through that cache by day of month.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SpecialPackDatas", menuName = "GameData/SpecialPackDatas")]
public class SpecialPackData : ScriptableObject
{
    public StarterPackData[] StarterPackDatas;
    public HeroPackData[] HeroPackDatas;
    public MemoryPackData[] MemoryPackDatas;

    public bool StarterPackAvailable
    {
        get => !PrefData.IsOwnedPack("com.overdrive.startedpack");
        // The assigned value is ignored: setting either true or false marks the starter pack as
        // owned, and after that the getter returns false.
        set => PrefData.SetOwnedPack("com.overdrive.startedpack");
    }

    public bool IsAvailable(BasePackData pack)
    {
        if (PrefData.IsOwnedPack(pack.key))
        {
            return false;
        }

        // The comparisons use dates only and include both ends, so a pack whose end date is today
        // is still available.
        if (DateTime.Now.Date >= DateTime.Parse(pack.OpenTime).Date)
        {
            if (DateTime.Now.Date <= DateTime.Parse(pack.EndTime).Date)
            {
                if(pack is HeroPackData)
                {                                       
                    foreach (int id in (pack as HeroPackData).heroID)
                    {
                        if (!SingletonBind<GameData>.Instance.IsUnlockedPlayer(id))
                        {                                                       
                            return true;
                        }
                    }
                    return false;
                }
                return true;
            }

        }

        return false;
    }

    public bool IsShadowLadyPackAvailable(string packKey)
    {
        var p = GetHeroPack(packKey);
        if (p == null) return false;
        if (IsAvailable(p) ) return true;

        return false;
    }

    List<HeroPackData> todayAvailablePacks;
    public List<HeroPackData> AvailableHeroPacks
    {
        get
        {
            // A non-empty list is reused as it is, while an empty one is rebuilt on every access.
            // Nothing in this class clears the cache.
            if(todayAvailablePacks != null && todayAvailablePacks.Count > 0)
                return todayAvailablePacks;

            todayAvailablePacks = new List<HeroPackData>();
            foreach (var p in HeroPackDatas)
                if(!p.key.Equals("com.overdrive.shadowladypack"))
                {
                    if (IsAvailable(p))
                            todayAvailablePacks.Add(p);
                }

            return todayAvailablePacks;
        }
    }

    public HeroPackData GetDailyPack()
    {
        var avai = AvailableHeroPacks;
        if (avai == null || avai.Count == 0) return null;
        // Example: on day 17 with 3 packs, 17 % 3 = 2 picks the third pack.
        int i = (DateTime.Now.Day)% avai.Count;

        return avai[i];
    }

    public StarterPackData GetStarterPack(string key)
    {
        if (StarterPackDatas == null || StarterPackDatas.Length == 0) return null;
        // Array.Find returns null when no key matches.
        return Array.Find(StarterPackDatas, i => i.key.Equals(key));
    }

    public HeroPackData GetHeroPack(string key)
    {
        if (HeroPackDatas == null || HeroPackDatas.Length == 0) return null;
        return Array.Find(HeroPackDatas, i => i.key.Equals(key));
    }


}

[Serializable]
public class HeroPackData : BasePackData
{
    public int[] heroID;
    public Item[] itemBonus;

    public int gemBonus;
    public int soulBonus;
}
[Serializable]
public class StarterPackData : BasePackData
{
    public Item[] itemBonus;
    public int gemBonus;
    public int soulBonus;
    public int memoryPackBonus;
    public MemoryPackData.Size bonusMemoryType;
}
[Serializable]
public class MemoryPackData
{
    public int GemPrice;
    public int SoulPrice;

    public int memoryBonus;

    public Size PackSize;

    public enum Size
    {
        Standard,
        Large,
        ExtraLarge
    }
}

[Serializable]
public class BasePackData
{
    public string key;
    public string keyOrigin;
    public UnityEngine.Purchasing.ProductType productType;
    public float price;
    public float priceOrigin;
    [SerializeField] string openTime;
    [SerializeField] string endTime;

    public string OpenTime
    {
        get
        {
            // An empty openTime becomes DateTime.MinValue as text and is written back, so the pack
            // has no start limit. EndTime does the same with MaxValue.
            if (string.IsNullOrEmpty(openTime))
                openTime = DateTime.MinValue.ToString();
            return openTime;
        }
    }
    public string EndTime
    {
        get
        {
            if (string.IsNullOrEmpty(endTime))
                endTime = DateTime.MaxValue.ToString();
            return endTime;
        }
    }
    [Serializable]
    public class Item
    {
        public ItemGameType type;
        public int value;
    }
        
}
