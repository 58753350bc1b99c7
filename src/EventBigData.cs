/*
 * Defines an event asset made of reward tiers whose progress and claimed flags are kept in
 * PlayerPrefs, not in the asset. AddProgress pushes the same amount into every tier, and
 * ResetEvent zeroes them all. Each tier's RewardInfo holds RewardEventData entries that grant
 * currency, items, memories or heroes scaled by a multiplier. The same entries also produce the
 * label and icon shown for a reward, and for hero rewards these track the first still-locked
 * player.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
[Serializable]
[CreateAssetMenu(fileName = "EventBigData", menuName = "Data/EventBigData")]
public class EventBigData : ScriptableObject
{
    public QuestID Name;
    
    public List<QuestEventBigData> QuestBigInfo;

    /// <summary>
    /// All tiers advance together by the same amount, so they differ only in their Needed
    /// threshold.
    /// </summary>
    public void AddProgress(int num)
    {
        foreach(var item in QuestBigInfo)
        {
            item.AddProgress(num);
        }
    }
    /// <summary>
    /// Clears both the stored progress and the claimed flag of each tier.
    /// </summary>
    public void ResetEvent()
    {
        foreach (var item in QuestBigInfo)
        {
            item.ResetProgress();
            item.ResetClaim();
        }
    }

}
[Serializable]
public class QuestEventBigData
{
    public int level;
    public int Needed;
    public RewardInfo rewardInfo;

    /// <summary>
    /// Stored under Key, so two tiers with the same level share one counter and one claimed flag.
    /// Level 3, for example, uses "BigEvent3" and "ClaimBigEvent3".
    /// </summary>
    public int Progress
    {
        get => PlayerPrefs.GetInt(Key, 0);
        set => PlayerPrefs.SetInt(Key, value);
    }
    /// <summary>
    /// True only when the stored value is exactly 1, and false when the key is missing.
    /// </summary>
    public bool Claimed => PlayerPrefs.GetInt("Claim" + Key, 0) == 1;

    public void Claim()
    {
        PlayerPrefs.SetInt("Claim" + Key, 1);
    }
    /// <summary>
    /// With Needed 10, Progress 12 and no claim yet, this is true; after Claim() it turns false.
    /// </summary>
    public bool CanClaim => Progress >= Needed && !Claimed;

    public void AddProgress(int num)
    {
        // The property setter already writes PlayerPrefs.
        Progress += num;
        PlayerPrefs.SetInt(Key, Progress);
    }

    public void ResetProgress()
    {
        PlayerPrefs.SetInt(Key, 0);
    }

    public void ResetClaim()
    {
        PlayerPrefs.SetInt("Claim" + Key, 0);
    }
    public string Key
    {
        get
        {
            return "BigEvent" + level;
        }
    }
}
[Serializable]
public class RewardInfo
{
    public List<RewardEventData> rewardEventDatas;
}

[Serializable]
public abstract class RewardEvent
{
    public int value;
    public Sprite icon;
    public int indexHero;
    public abstract void GetReward(float multi);
    public abstract string GetStringvalue(float multi, int ID);

    public abstract Sprite GetIcon();
}
[Serializable]
public class RewardEventData : RewardEvent
{
    public TypeItems rewardType;

    PlayerDatas playerDatas => SingletonFree<GameResources>.Instance.PlayerDatas;

    public Sprite inconMax;



    /// <summary>
    /// Gem, Soul and Exp round value*multi to the nearest integer, so 5 * 1.5 grants 8.
    /// </summary>
    public override void GetReward(float multi)
    {
        switch (this.rewardType)
        {
            case TypeItems.Gem:
                PrefData.UpdateGem(Convert.ToInt32(value * multi), true);
                break;
            case TypeItems.Sould:
                PrefData.UpdateSoul(Convert.ToInt32(value * multi), true);
                break;
            case TypeItems.Player:
                GetHero();
                break;
            case TypeItems.Exp:
                SingletonBind<GameData>.Instance.AddPlayerExpLvProgress(Convert.ToInt32(value * multi));
                break;
            case TypeItems.Item:
                // Here multi is cast to int before multiplying, so any fraction is dropped: value
                // 5 with multi 1.5 grants 5 items.
                GetRandomItem(value * (int)multi);
                break;
            case TypeItems.Memory:
                GetRandomMemory(value, (int)multi);
                break;
            case TypeItems.SpecificMemory:
                GetMemory(indexHero, value, (int)multi);
                break;
            case TypeItems.SpecificPlayer:
                GetHeroCuthe(indexHero);
                break;
            // These four types fall through to a no-op, so granting them changes nothing here.
            case TypeItems.PlasmaShield:

            case TypeItems.JusticeBlade:

            case TypeItems.SouksBooster:

            case TypeItems.Healthkit:
                break;
            default:
                break;
        }
    }

    void GetRandomItem(int value)
    {
        // The int overload of Random.Range excludes the upper bound, so one of the four item kinds
        // (0 to 3) is picked with equal chance.
        int type = UnityEngine.Random.Range(0, 4);
        switch (type)
        {
            case 0:
                GameData.AddNumberItem(ItemGameType.Hp, value);
                break;
            case 1:
                GameData.AddNumberItem(ItemGameType.Arrmor, value);
                break;
            case 2:
                GameData.AddNumberItem(ItemGameType.Soul, value);
                break;
            case 3:
                GameData.AddNumberItem(ItemGameType.Dam, value);
                break;
            default:
                break;
        }
    }

    void GetRandomMemory(int value, int multi)
    {
        // Picks a hero index from 0 to 6 inclusive.
        int indexHero = UnityEngine.Random.Range(0, 7);
        PrefData.UpdateMemory(indexHero, value * multi, true);
    }
    void GetMemory(int indexHero, int value, int multi)
    {
        PrefData.UpdateMemory(indexHero, value * multi, true);
    }

    void GetHeroCuthe(int idHero)
    {
        SingletonBind<GameData>.Instance.UnlockPlayer(idHero, true, true);
    }

    /// <summary>
    /// Unlocks the first locked player in list order. If every player is already unlocked, it
    /// grants a flat 8000 souls, ignoring value and multi.
    /// </summary>
    public void GetHero()
    {
        PlayerData playerData = playerDatas.Players.Find(id => id.Unlocked == false);
        if (playerData == null)
        {
            PrefData.UpdateSoul(8000, true);
        }
        else
        {
            // Taken before unlocking, because GetIcon looks up the first locked player; after the
            // unlock it would return the next hero's icon.
            icon = GetIcon();
            SingletonBind<GameData>.Instance.UnlockPlayer(playerData.ID, true, false);
            // Unlocking the hero that is currently on trial, or queued as the next trial, updates
            // the trial state so it does not offer a hero that is now owned.
            if (playerData.ID == PrefData.TryingPlayerID)
            {
                SingletonBind<GameData>.Instance.HandleFreeTryHero();
                SingletonBind<GameData>.Instance.LoadData();
            }
            if (playerData.ID == PrefData.NextTryPlayerID)
            {
                SingletonBind<GameData>.Instance.GetNextHerotry();
            }
        }
    }

    /// <summary>
    /// Mirrors GetHero so the label matches what would be granted: the weapon name at the locked
    /// player's ID, or "8000" when none are locked. SpecificPlayer uses the IDHero argument, not
    /// the indexHero field. All other types show value*multi rounded to the nearest integer.
    /// </summary>
    public override string GetStringvalue(float multi, int IDHero)
    {
        PlayerData playerData = playerDatas.Players.Find(id => id.Unlocked == false);
        if (rewardType == TypeItems.Player && playerData != null)
        {
            return SingletonFree<GameResources>.Instance.ShopData.Weapons[playerData.ID].Name;
        }
        else if (rewardType == TypeItems.Player && playerData == null)
        {
            return 8000.ToString();
        }
        else if (this.rewardType == TypeItems.SpecificPlayer)
        {
            return SingletonFree<GameResources>.Instance.ShopData.Weapons[IDHero].Name;
        }
        return Convert.ToInt32(value * multi).ToString();
    }

    /// <summary>
    /// Also stores the chosen sprite in icon, so later reads of the field see the last value
    /// computed.
    /// </summary>
    public override Sprite GetIcon()
    {
        PlayerData playerData = playerDatas.Players.Find(id => id.Unlocked == false);
        if (rewardType == TypeItems.Player && playerData != null)
        {
            icon = SingletonBind<GameData>.Instance.PlayerUpgradeIcons[playerData.ID];
            return icon;
        }
        else if (rewardType == TypeItems.Player && playerData == null)
        {
            icon = inconMax;
            return icon;
        }
        else return icon;
    }
}
