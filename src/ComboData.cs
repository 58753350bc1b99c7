/*
 * Holds the settings of six combos and works out which of them the current player may use.
 * InitCombo reads the player's owned-combo bit flags from GameData and sets one CanUse property
 * per combo. The properties keep those values until InitCombo runs again, so they reflect the
 * player at the time of the last call.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/RawData/CommboData", fileName = "ComboData")]
public class ComboData : ScriptableObject
{
    [SerializeField]
    public ComboInfo ComboXXX;
    [SerializeField]
    public ComboInfo ComboDX;
    [SerializeField]
    public ComboInfo ComboXXH;
    [SerializeField]
    public ComboInfo ComboXXD;
    [SerializeField]
    public ComboInfo ComboXH;
    [SerializeField]
    public ComboInfo ComboUlti;

    public bool CanUseXXX { get; private set; }
    public bool CanUseDX { get; private set; }
    public bool CanUseXXH { get; private set; }
    public bool CanUseXXD { get; private set; }
    public bool CanUseXH { get; private set; }
    public bool CanUseUlti { get; private set; }

    public void InitCombo()
    {
        var currentLvCombo = SingletonBind<GameData>.Instance.CurrentPlayer.CurrentComboLevel;

        var comboHuyHieu = SingletonBind<GameData>.Instance.CurrentPlayer.OwnedCombo;

        // Each flag is a mask test: it is true only when every bit of that AttackType value is
        // present in OwnedCombo, and extra owned bits don't matter.
        CanUseXXX = (comboHuyHieu & AttackType.GroundAttack3) == AttackType.GroundAttack3;
        CanUseDX = (comboHuyHieu & AttackType.DashAttack) == AttackType.DashAttack;
        CanUseXXH = (comboHuyHieu & AttackType.XXHXAttack) == AttackType.XXHXAttack;
        CanUseXXD = (comboHuyHieu & AttackType.XXDAttack) == AttackType.XXDAttack;
        CanUseXH = (comboHuyHieu & AttackType.HoldRelease) == AttackType.HoldRelease;
        CanUseUlti = (comboHuyHieu & AttackType.Ultimate) == AttackType.Ultimate;

        // With no player entry marked Borrow, the method stops here. The all-combos override
        // below, including the test-player case, therefore applies only when such an entry exists.
        if (SingletonFree<GameResources>.Instance.PlayerDatas.Players.Find(bor => bor.Borrow) == null)
            return;
        // The borrowed player, or any player while GameController.IsTestPlayer is set, gets all
        // six combos whatever its owned flags say.
        if (SingletonBind<GameData>.Instance.CurrentPlayer.ID == SingletonFree<GameResources>.Instance.PlayerDatas.Players.Find(bor => bor.Borrow).ID || GameController.IsTestPlayer)
        {
            CanUseXXH = true;
            CanUseDX = true;
            CanUseUlti = true;
            CanUseXH = true;
            CanUseXXD = true;
            CanUseXXX = true;
        }
    }
}

[System.Serializable]
public class ComboInfo
{
    public ComboType Type;
    public Currency curreyType;
    public List<float> Value;
    public float DamageBonus;
    public string[] ComboNames;
    public int ComboPrice;
    public int ComboMemmoryPrice;
    /// <summary>
    /// heroID is used directly as an array index, so ComboNames needs one entry per hero ID,
    /// starting at 0.
    /// </summary>
    public string GetComboName(int heroID)
    {
        return ComboNames[heroID];
    }

    public int GetPrice()
    {
        return ComboPrice;
    }

    public int GetMemmoryPrice()
    {
        return ComboMemmoryPrice;
    }
}
