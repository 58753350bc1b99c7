/*
 * Upgrade tables asset: per-level lists for speed, ultimate damage and jump combo, plus weapon and
 * armor entries. Each entry is keyed by an integer Name and holds one data record per level. A
 * weapon level holds base and bonus damage, a combo string, quantity, knockdown values, cost and
 * currency, and an armor level holds HP, armor, cost and currency.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "UpgradeLevelData", menuName = "GameData/UpgradeLevelData", order = 1)]
public class UpgradeLevelData : ScriptableObject
{
    public List<float> Speeds;
    public List<float> DamUltis;
    public List<float> MaxJumpCombo;
    public List<WeaponLevel> Weapons = new List<WeaponLevel>();
    public List<ArmorLevel> Armors = new List<ArmorLevel>();
}

[System.Serializable]
public class WeaponLevel
{
    public int Name;
    public List<WeaponData> Levels = new List<WeaponData>();
}

[System.Serializable]
public class WeaponData
{
    public float DamBase;
    public string ComboList;
    public int Quantity;
    public float DamBonus;
    /// <summary>
    /// Starts with one entry of 0, so a new level never has an empty list.
    /// </summary>
    public List<float> KnockdownHit = new List<float> { 0 };
    public int Cost;
    /// <summary>
    /// Multiplies Cost by 1 as a float and truncates back to int, so it returns Cost itself; a cost
    /// of 250 gives 250.
    /// </summary>
    public int Cost_Premium { get { return (int)(Cost * 1f); } }
    public Currency Currency;
    public string Description;
}

[System.Serializable]
public class ArmorLevel
{
    public int Name;
    public List<ArmorData> Levels = new List<ArmorData>();
}


[System.Serializable]
public class ArmorData
{
    public int Hp;
    public int Armor;
    public int Cost;
    public int Cost_Premium { get { return (int)(Cost * 1f); } }
    public Currency Currency;
    public string Description;
}
