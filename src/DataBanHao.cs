/*
 * Singleton component that exposes values stored in PlayerPrefs: daily counters with the date
 * string they were last checked, a login flag, an account string and an age. Instance is assigned
 * in Awake, so other scripts can reach it only after this object has awoken. Every property reads
 * or writes PlayerPrefs directly on each access, with no cached copy.
 */
using System;
using UnityEngine;

public class DataBanHao : MonoBehaviour
{
    public static DataBanHao Instance;
    private const string CheckWhichDayKeyQuest = "CheckWhichDayKeyQuest";
    private const string DailyQuestRefreshCountKey = "DailyQuestRefreshCountKey";

    private const string CheckWhichDayKeyGiftKey = "CheckWhichDayKeyGiftKey";
    public Action ActionOnTodayBuyGiftCount;
    private const string TodayBuyGiftCountKey = "TodayBuyGiftCountKey";

    private const string IsLoginingKey = "IsLoginingKey";
    private const string AcountKey = "AcountKey";
    private const string AgeKey = "AgeKey";
    
    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
        }
    }

    public string CheckWhichDayQuest
    {
        // When the key is absent, the getter returns today's date formatted by the current
        // culture, so a first read matches a same-day comparison made with the same format.
        get => PlayerPrefs.GetString(CheckWhichDayKeyQuest, DateTime.Today.ToString());
        set => PlayerPrefs.SetString(CheckWhichDayKeyQuest, value);
    }

    public int DailyQuestCount
    {
        // A missing key reads as 50. The setter clamps negatives to zero, so assigning -3 stores
        // 0.
        get => PlayerPrefs.GetInt(DailyQuestRefreshCountKey, 50);
        set
        {
            if (value < 0)
            {
                value = 0;
            }
            PlayerPrefs.SetInt(DailyQuestRefreshCountKey, value);
        }
    }

    public string CheckWhichDayKeyGift
    {
        get => PlayerPrefs.GetString(CheckWhichDayKeyGiftKey, DateTime.Today.ToString());
        set => PlayerPrefs.SetString(CheckWhichDayKeyGiftKey, value);
    }

    public int TodayBuyGiftCount
    {
        get => PlayerPrefs.GetInt(TodayBuyGiftCountKey, 50);
        set
        {
            if (value < 0)
            {
                value = 0;
            }
            PlayerPrefs.SetInt(TodayBuyGiftCountKey, value);
            // Listeners are notified after every assignment, even when the stored value does not
            // change.
            ActionOnTodayBuyGiftCount ?.Invoke();
        }
    }

    public bool IsLogining
    {
        // The flag is stored as 1 or 0, and any nonzero stored value reads back as true.
        get => PlayerPrefs.GetInt(IsLoginingKey, 0) != 0;
        set => PlayerPrefs.SetInt(IsLoginingKey, value ? 1 : 0);
    }

    public string Acount
    {
        get => PlayerPrefs.GetString(AcountKey);
        set => PlayerPrefs.SetString(AcountKey, value);
    }

    public int Age
    {
        get => PlayerPrefs.GetInt(AgeKey);
        set => PlayerPrefs.SetInt(AgeKey, value);
    }
}
