/*
 * Defines the serializable row types held in the ShopData asset's lists. Each is a plain record of
 * name, icon and prices in souls, gems, memories or dollars. ArmorShopData and SoulShopData are
 * declared alongside, but ShopData keeps no list of them. Tower rows also carry an upgrade table.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop's prices and contents, one list per tab; GameResources loads it from Datas/ShopData.
/// Rows are matched to these entries by index.
/// </summary>
[CreateAssetMenu(fileName = "ShopData", menuName = "Datas/ShopData", order = 1)]
public class ShopData : ScriptableObject
{
    public List<ItemShopData> Items;
    public List<WeaponShopData> Weapons;
    public List<TowerShopData> Towers;
    public List<GemShopData> Gems;
    public List<SaleShopData> Sale;
}

[System.Serializable]
public class ItemShopData
{
    public string Name;
    public string Desciption;
    public int Value;
    public int SoulPrice;
    public Sprite Icon;
    public ItemGameType Type;
    public BuyType BuyType;
    public UseType UseType;

}
[System.Serializable]
public class WeaponShopData
{
    public string Name;
    public int GemPrice;
    public int MemoryPrice;
    public float DolarPrice;
    public int soulPrice;
    public Sprite Icon;
    public bool IsSaleOff;
    public int SaleOffValue;
    /// <summary>
    /// Multiplies by 1 and truncates to int, so GemPrice 120 stays 120 and DolarPrice 4.99 becomes
    /// 4.
    /// </summary>
    public int GemPrice_Premium => (int)(GemPrice*(1F));

    public int DolarPrice_Premium => (int)(DolarPrice*(1F));

}
[System.Serializable]
public class ArmorShopData
{
    public string Name;

    public int SoulPrice;

    public float DolarPrice;
    public Sprite Icon;

}
[System.Serializable]
public class SoulShopData
{
    public string Name;
    public int SoulPrice;
    public float DolarPrice;
    public Sprite Icon;
}
[System.Serializable]
public class SaleShopData
{
    public string Name;
    public int SoulPrice;
    public float DolarPrice;
    public Sprite Icon;
}
[System.Serializable]
public class GemShopData
{
    public string Name;
    public float Price;

    public float Value;
    public Sprite Icon;
}
[System.Serializable]
public class TowerShopData
{
    public string Name;
    public int Price;
    public string Detail;
    public Sprite Icon;
    public string describle;
    /// <summary>
    /// Each TowerUpgradeData pairs damage, fire rate and HP values with their own prices.
    /// </summary>
    public List<TowerUpgradeData> Levels = new List<TowerUpgradeData>();

}
[System.Serializable]
public class TowerUpgradeData
{
    public float Dam;
    public int DamPrice;
    public float FireRate;
    public int FireRatePrice;
    public float Hp;
    public int HpPrice;
}
