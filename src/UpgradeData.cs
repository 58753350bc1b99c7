/*
 * Holds the player's armor, weapon and tower upgrade states and stores each list as JSON in
 * PlayerPrefs under its own key. LoadAll fills the three lists. When nothing is stored it creates
 * locked level-0 entries, and when a stored list is shorter than the catalogue it pads it, saving
 * again after either change. Weapon and tower counts come from GameResources shop data, while the
 * armor count is fixed at seven. The equipped weapon and tower indices live directly in
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UpgradeData
{
    //player
    public List<ShopItemState> Armors;
    public List<ShopItemState> Weapons;

    //tower
    public List<TowerState> Towers;

    //Quiped
    public int CurWeaponquipped
    {
        set
        {
            PlayerPrefs.SetInt("curWeaEquipped", value);
            // The player is reloaded right after the write so the new index is already readable
            // through the getter.
            SingletonBind<GameData>.Instance.ReloadCurrentPlayer();
        }
        // GetInt returns 0 for a missing key, so index 0 counts as equipped until something is
        // set.
        get { return PlayerPrefs.GetInt("curWeaEquipped"); }
    }

    public int CurTowerEquipped
    {
        set
        {
            PlayerPrefs.SetInt("curTowerEquipped", value);
            // The index is also mirrored into the static GameController.TowerId.
            GameController.TowerId = value;
        }
        get { return PlayerPrefs.GetInt("curTowerEquipped"); }
    }


    #region GetDAta
    public ShopItemState GetCurWeapon()
    {
        // Only valid once LoadWeaponUpgradeData has filled Weapons with at least CurWeaponquipped
        // + 1 entries.
        return Weapons[CurWeaponquipped];
    }
    public ShopItemState GetCurArmor()
    {
        return Armors[CurWeaponquipped];
    }
    #endregion
    #region SaveLoad
    public void LoadAll()
    {
        LoadWeaponUpgradeData();
        LoadArmorsUpgradeData();
        LoadTowerUpgradeData();
    }
    public void LoadArmorsUpgradeData()
    {
        string json = PlayerPrefs.GetString("ArmorsDt");

        //If data empty, then set all data
        if (json == string.Empty)
        {
            // GetString yields an empty string for a missing key, so this is the first-run path.
            // Entries are appended to whatever Armors already holds, then saved.
            for (int i = 0; i < 7; i++)
            {
                Armors.Add(new ShopItemState { Level = 0, Unlocked = false });
            }

            SaveArmorsUpgradeData();

        }
        else
        {
            Armors = JsonHelper.FromJson<ShopItemState>(json);
            // Stored 5 gives added = 2, so two locked entries are appended and saved. Stored 9
            // gives -2, and the list is kept as loaded.
            int added = 7 - Armors.Count;
            if (added > 0)
            {
                for (int i = 0; i < added; i++)
                {
                    Armors.Add(new ShopItemState { Level = 0, Unlocked = false });
                }
                SaveArmorsUpgradeData();
            }
        }
    }
    public void LoadWeaponUpgradeData()
    {
        List<WeaponShopData> weaponDt = SingletonFree<GameResources>.Instance.ShopData.Weapons;
        string json2 = PlayerPrefs.GetString("WeaponsDt");

        //If data empty, then set all data
        if (json2 == string.Empty)
        {
            // One default state per weapon listed in the shop data, so indices line up with that
            // catalogue.
            for (int i = 0; i < weaponDt.Count; i++)
            {
                Weapons.Add(new ShopItemState { Level = 0, Unlocked = false });
            }

            SaveWeaponsUpgradeData();

        }
        else
        {
            Weapons = JsonHelper.FromJson<ShopItemState>(json2);
            int added = weaponDt.Count - Weapons.Count;
            if (added > 0)
            {
                for (int i = 0; i < added; i++)
                {
                    Weapons.Add(new ShopItemState { Level = 0, Unlocked = false });
                }
                SaveWeaponsUpgradeData();
            }
        }
    }
    public void LoadTowerUpgradeData()
    {
        List<TowerShopData> towerDt = SingletonFree<GameResources>.Instance.ShopData.Towers;
        string json = PlayerPrefs.GetString("TowersDt");

        //If data empty, then set all data
        if (json == string.Empty)
        {
            for (int i = 0; i < towerDt.Count; i++)
            {
                Towers.Add(new TowerState { FirerateLevel = 0, DamLevel = 0, HpLevel = 0, Unlocked = false });
            }
            // The first tower starts unlocked. This needs at least one tower in the shop data.
            Towers[0].Unlocked = true;
            SaveTowersUpgradeData();

        }
        else
        {
            Towers = JsonHelper.FromJson<TowerState>(json);
            int added = towerDt.Count - Towers.Count;
            if (added > 0)
            {
                for (int i = 0; i < added; i++)
                {
                    Towers.Add(new TowerState { FirerateLevel = 0, DamLevel = 0, HpLevel = 0, Unlocked = false });
                }
                // Reapplied only when padding happened. A stored list that needs no padding keeps
                // the flag exactly as saved.
                Towers[0].Unlocked = true;
                SaveTowersUpgradeData();
            }


        }
    }

    public void SaveArmorsUpgradeData()
    {
        // Each save serializes the whole list and overwrites the previous value under the key.
        string json = JsonHelper.ToJson<ShopItemState>(Armors);

        PlayerPrefs.SetString("ArmorsDt", json);
    }
    public void SaveWeaponsUpgradeData()
    {
        string json = JsonHelper.ToJson<ShopItemState>(Weapons);

        PlayerPrefs.SetString("WeaponsDt", json);


    }
    public void SaveTowersUpgradeData()
    {
        string json = JsonHelper.ToJson<TowerState>(Towers);

        PlayerPrefs.SetString("TowersDt", json);


    }
    #endregion

    public void UnlockAllArmors()
    {
    }

    public void UnlockAllWeapons()
    {

    }

    public void UnlockAllTowers()
    {

    }
}
[Serializable]
public class ShopItemState
{
    public bool Unlocked;
    public int Level;
}
[Serializable]
public class TowerState
{
    public bool Unlocked;
    public int HpLevel;
    public int DamLevel;
    public int FirerateLevel;
}
