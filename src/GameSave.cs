using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Counters and flags of the player's save, each read from and written to PlayerPrefs directly.
/// </summary>
public class GameSave
{
    private static GameSave instance;

    public static GameSave Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameSave();
            }
            return instance;
        }
    }

    private const string PassLevelCountKey = "PassLevelCount";
    private const string BuyItemCountKey = "BuyItemCount";
    private const string UseSpinDayKey = "UseSpinDay";
    private const string NowChargeCountKey = "NowChargeCount";
    private const string AntiIndulgenceTypeKey = "AntiIndulgenceType";

    /// <summary>
    /// Levels passed since the rating prompt last counted.
    /// </summary>
    public int passLeveCount
    {
        get { return PlayerPrefs.GetInt(PassLevelCountKey, 0); }
        set { PlayerPrefs.SetInt(PassLevelCountKey, value); }
    }

    /// <summary>
    /// Shop items the player may still buy; reads 50 before any purchase.
    /// </summary>
    public int BuyItemCount
    {
        get { return PlayerPrefs.GetInt(BuyItemCountKey, 50); }
        set { PlayerPrefs.SetInt(BuyItemCountKey, value); }
    }

    /// <summary>
    /// True once today's free spin is used; the day is stored, so it reads false again the next
    /// day.
    /// </summary>
    public bool IsUseSpin
    {
        get { return PlayerPrefs.GetString(UseSpinDayKey, "") == DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
        set
        {
            if (value)
                PlayerPrefs.SetString(UseSpinDayKey, DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            else
                PlayerPrefs.DeleteKey(UseSpinDayKey);
        }
    }

    /// <summary>
    /// Money the player has charged in all.
    /// </summary>
    public int NowChargeCount
    {
        get { return PlayerPrefs.GetInt(NowChargeCountKey, 0); }
        set { PlayerPrefs.SetInt(NowChargeCountKey, value); }
    }

    /// <summary>
    /// The player's age group from the real-name check; None until one is stored.
    /// </summary>
    public AgeType AntiIndulgenceType
    {
        get { return (AgeType)PlayerPrefs.GetInt(AntiIndulgenceTypeKey, (int)AgeType.None); }
        set { PlayerPrefs.SetInt(AntiIndulgenceTypeKey, (int)value); }
    }
}
