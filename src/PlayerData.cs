/*
 * Describes one hero as a ScriptableObject. Fixed stats and a per-level table are stored in the
 * asset. Ownership, current levels and the owned combo are read live from the GameData singleton's
 * OwnedPlayerDatas through OwnedInfo on every access. Level-based values look up Levels, and
 * upgrades pass to the owned SimplePlayerInfo and then save if asked. CoppyFrom and Clone make
 * copies whose level rows are cloned too.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
[CreateAssetMenu(fileName = "Player1", menuName ="Datas/RawData/Player1")]
public class PlayerData : ScriptableObject
{
    public string name;
    [SerializeField] int id;
    [SerializeField] float speed;
    [Tooltip("大招伤害")]
    [SerializeField] float damUltil;
    [SerializeField] int maxJumpCombo;
    public string Story;




    //俩参数是能借用英雄的逻辑
    public bool Borrow => ID == PrefData.TryingPlayerID;
    public int TimeBorrow => PrefData.TryingPlayerTimes;



    public int ID { get => id; set => id = value; }
    public string Name => name;
    public float Speed => speed;
    public float DamUlti => damUltil;
    public int MaxJumpCombo => maxJumpCombo;

    public bool Unlocked => OwnedInfo != null;
    /// <summary>
    /// Without an owned record both branches give level 1, so an unowned hero reads as damage and
    /// HP level 1 and combo level 0.
    /// </summary>
    public int CurrentDamageLevel => OwnedInfo != null ? OwnedInfo.DamageLevel : (GameController.IsTestPlayer ? 1 : 1);
    public int CurrentHPLevel => OwnedInfo != null ? OwnedInfo.HPLevel : (GameController.IsTestPlayer ? 1 : 1);
    public int CurrentComboLevel => OwnedInfo != null ? OwnedInfo.ComboLevel : 0;

    public AttackType OwnedCombo => OwnedInfo != null ? OwnedInfo.OwnedAttackType : AttackType.None;

    /// <summary>
    /// Indexes Levels by position, so row n must sit at index n-1: damage level 3 reads Levels[2].
    /// GetLevel instead searches by the Level field.
    /// </summary>
    public float CurrentDamage => CurrentDamageLevel >= 0 ? Levels[CurrentDamageLevel - 1].Damage : 0;
    public float CurrentHP => CurrentHPLevel >= 0 ? Levels[CurrentHPLevel - 1].Hp : 0;

    public void UpgradeDamage(bool saveImmediate = true, bool max = false)
    {
        if (OwnedInfo == null) return;
        OwnedInfo.UpgradeDamage(max);
        // Passing saveImmediate as false lets a caller apply several upgrades and save once.
        if (saveImmediate) SingletonBind<GameData>.Instance.OwnedPlayerDatas.SaveData();
    }
    public void UpgradeHp(bool saveImmediate = true, bool max = false)
    {
        if (OwnedInfo == null) return;
        OwnedInfo.UpgradeHP(max);
        if (saveImmediate) SingletonBind<GameData>.Instance.OwnedPlayerDatas.SaveData();

    }
    public List<PlayerLevelInfo> Levels = new List<PlayerLevelInfo>();

    public PlayerLevelInfo GetCurrentLevel(bool useDamageLevel) => GetLevel(useDamageLevel ? CurrentDamageLevel : CurrentHPLevel);


    /// <summary>
    /// Looked up again on each access, with logging off, so an unowned id just yields null.
    /// </summary>
    public SimplePlayerInfo OwnedInfo => SingletonBind<GameData>.Instance.OwnedPlayerDatas.GetPlayer(id, false);
    public PlayerLevelInfo GetLevel(int level) => Levels.Find(i => i.Level == level);

    /// <summary>
    /// Copies only when the ids match and the source has at least one level row. Story is not
    /// copied, and each row is cloned so the two assets share no PlayerLevelInfo.
    /// </summary>
    public void CoppyFrom(PlayerData newData)
    {
        if (newData.ID != ID || newData.Levels == null || newData.Levels.Count == 0) return;
        this.name = newData.name;
        this.id = newData.id;
        this.damUltil = newData.damUltil;
        this.speed = newData.speed;
        this.maxJumpCombo = newData.maxJumpCombo;
        Levels.Clear();
        foreach (var i in newData.Levels)
            Levels.Add(i.Clone());
    }

    public void CoppyFrom(SimplePlayerInfo simpleData)
    {
        int id_ = simpleData.ID;
        if (id != id_) return;

    }

    public PlayerData Clone()
    {
        PlayerData result = CreateInstance<PlayerData>();
        // ID is set first because CoppyFrom returns without copying when the ids differ.
        result.ID = this.ID;
        result.CoppyFrom(this);
        return result;
    }
}

[System.Serializable]
public class PlayerLevelInfo
{
    [Tooltip("--------等级--------")]
    [SerializeField] int level;
    [Tooltip("--------血量--------")]
    [SerializeField] int hp;
    [Tooltip("--------防御--------")]
    [SerializeField] int armor;
    [Tooltip("--------伤害--------")]
    [SerializeField] int damage;
    [Tooltip("--------普通攻击连击类型--------")]
    [SerializeField] ComboType combo;
    [Tooltip("--------升级使用的货币--------")]
    [SerializeField] Currency currency;
    [Tooltip("--------升级价格--------")]
    [SerializeField] int price;

    public int Level { get => level; set => level = value; }
    public int Hp { get => hp; set => hp = value; }
    public int Armor { get => armor; set => armor = value; }
    public int Damage { get => damage; set => damage = value; }
    public ComboType Combo { get => combo; set => combo = value; }
    public Currency Currency { get => currency; set => currency = value; }
    public int Price { get => price; set => price = value; }

    /// <summary>
    /// Field-by-field copy used by CoppyFrom.
    /// </summary>
    public PlayerLevelInfo Clone()
    {
        return new PlayerLevelInfo()
        {
            Level = this.Level,
            Hp = this.Hp,
            Armor = this.Armor,
            Damage = this.Damage,
            Combo = this.Combo,
            Currency = this.Currency,
            Price = this.Price,
        };
    }
}
