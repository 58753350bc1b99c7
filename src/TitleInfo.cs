using System;
using UnityEngine;

/// <summary>
/// A title: its texts, its icon and the bonus it gives while equipped. Lock, equip and notice
/// states are kept in PlayerPrefs under keys built from titleName.
/// </summary>
[Serializable]
public class TitleInfo
{
    public string titleName;
    public string NameTitle;
    public string Description;
    public Sprite Icon;
    public TitleFunctionType TitleFunction;
    public int value;

    public bool Lock => PlayerPrefs.GetInt("TitleUnlock" + titleName, 0) == 0;
    public bool Selected => PlayerPrefs.GetInt("TitleSelected" + titleName, 0) == 1;
    /// <summary>
    /// True from the unlock until the title is first equipped.
    /// </summary>
    public bool NoticeStatus => PlayerPrefs.GetInt("TitleNotice" + titleName, 0) == 1;

    public void Unlock()
    {
        PlayerPrefs.SetInt("TitleUnlock" + titleName, 1);
        PlayerPrefs.SetInt("TitleNotice" + titleName, 1);
    }

    public void Select()
    {
        PlayerPrefs.SetInt("TitleSelected" + titleName, 1);
        PlayerPrefs.SetInt("TitleNotice" + titleName, 0);
    }

    public void UnSelect()
    {
        PlayerPrefs.SetInt("TitleSelected" + titleName, 0);
    }

    /// <summary>
    /// Applies a bonus by writing its value to the PrefData entry the game reads.
    /// </summary>
    public void GetFunction(TitleFunctionType function, int value)
    {
        switch (function)
        {
            case TitleFunctionType.CountRandomMemory:
                PrefData.CountRandomMemory = value;
                break;
            case TitleFunctionType.PercentCritDamage:
                PrefData.PercentCritDamage = value;
                break;
            case TitleFunctionType.CountBonusEXP:
                PrefData.CountBonusEXP = value;
                break;
            case TitleFunctionType.CountBonusSoul:
                PrefData.CountBonusSoul = value;
                break;
            case TitleFunctionType.PercentBonusDmgLightBlade:
                PrefData.PercentBonusDmgLightBlade = value;
                break;
            case TitleFunctionType.PercentCooldownUlt:
                PrefData.PercentCooldownUlt = value;
                break;
        }
    }

    /// <summary>
    /// Puts this title's PrefData entry back to the value PrefData reads when none is stored.
    /// </summary>
    public void RemoveEffector()
    {
        switch (TitleFunction)
        {
            case TitleFunctionType.CountRandomMemory:
                PrefData.CountRandomMemory = 0;
                break;
            case TitleFunctionType.PercentCritDamage:
                PrefData.PercentCritDamage = -1;
                break;
            case TitleFunctionType.CountBonusEXP:
                PrefData.CountBonusEXP = 1;
                break;
            case TitleFunctionType.CountBonusSoul:
                PrefData.CountBonusSoul = 0;
                break;
            case TitleFunctionType.PercentBonusDmgLightBlade:
                PrefData.PercentBonusDmgLightBlade = 1;
                break;
            case TitleFunctionType.PercentCooldownUlt:
                PrefData.PercentCooldownUlt = -1;
                break;
        }
    }
}
