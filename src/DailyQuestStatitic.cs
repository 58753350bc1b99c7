/*
 * Singleton that holds daily-quest progress and achievement checks. Start loads the quest lists,
 * rerolling them when the stored day differs, and loads the kill counts. StatiticData adds per-run
 * kill counts to each quest on screen. CheckCompleteQuest then marks quests that reached their
 * target, counts the completed ones, saves the list and raises OnCheckQuestCompleted. Achievements
 * compare levels stored in PlayerPrefs with ItemAchieConfig thresholds to set a notification flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DailyQuestStatitic : MonoBehaviour
{
    public static DailyQuestStatitic Instance;
    public static int NumDailyQuestComplete;
    public static Action OnCheckQuestCompleted;
    public const string ListQuestKey = "QuestStatiticList";
    public const string QuestDay = "QuestDay";
    public QuestDataCount QuestDataCount;
    public DailyQuestStatiticData DailyQuestData;
    public AchievementStaticData AchievementData;
    public List<int> NumEnemiesKilled;
    public List<int> NumBossKilled;
    public List<int> ListIdAchievement;
    public List<int> ListValueCurrentAchievement;
    public ItemAchieConfig[] ArrayDataItem;
    public int NumberAchievementCanClaim;
    [ContextMenu("Load data achievement")]
    public void LoadDataAchievement()
    {
        ArrayDataItem = Resources.LoadAll<ItemAchieConfig>("Achievement");
        // Sorting by the number after "ItemAchi" puts ItemAchi10 after ItemAchi2, unlike plain
        // string order; a name without a number would make int.Parse throw.
        ArrayDataItem = ArrayDataItem.OrderBy(config => int.Parse(config.name.Replace("ItemAchi", ""))).ToArray();
        ListIdAchievement.Clear();
        // Reads the levels from keys Achievement1 to Achievement10 and appends ten zeros to
        // ListValueCurrentAchievement without clearing it first.
        for (int i = 1; i < 11; i++)
        {
            ListIdAchievement.Add(PlayerPrefs.GetInt("Achievement"+i));
            ListValueCurrentAchievement.Add(0);
        }
           
    }
    private void Awake()
    {
        // Instance is set in Awake, so other components can use it from their Start; the
        // notification key starts at 0 when missing.
        Instance = this;
        GetListIdAchievement();
        if (!PlayerPrefs.HasKey("NotificationAchiement"))
        {
            PlayerPrefs.SetInt("NotificationAchiement", 0);
        }
    }
    private void OnEnable()
    {

        // The flag is 1 when at least one achievement can be claimed.
        if (CheckClamp() > 0)
        {
            PlayerPrefs.SetInt("NotificationAchiement", 1);
        }
        else
        {
            PlayerPrefs.SetInt("NotificationAchiement", 0);
        }
    }

    void Start()
    {
        LoadData();
        CheckCompleteQuest();
    }

    [ContextMenu("Load Data")]
    public void LoadData()
    {
        LoadListQuestData();
        QuestDataCount.LoadData();
    }

    [ContextMenu("Save Data")]
    public void SaveData()
    {
        QuestDataCount.SaveData();
    }

    public void CheckAchievement()
    {
        // Ten fixed slots, so the list needs at least ten entries, as LoadDataAchievement builds.
        ListValueCurrentAchievement[0] = GameData.SaveAchievement.Gosugamer;
        ListValueCurrentAchievement[1] = GameData.SaveAchievement.Collector;
        ListValueCurrentAchievement[2] = GameData.SaveAchievement.UnlockLevel;
        ListValueCurrentAchievement[3] = GameData.SaveAchievement.DailyLogin;
        ListValueCurrentAchievement[4] = GameData.SaveAchievement.LuckyWheel;
        ListValueCurrentAchievement[5] = GameData.SaveAchievement.PowerLevling;
        ListValueCurrentAchievement[6] = GameData.SaveAchievement.SatisfiedCustomer;
        ListValueCurrentAchievement[7] = GameData.SaveAchievement.HeadHunter;
        ListValueCurrentAchievement[8] = GameData.SaveAchievement.TheSuvivor;
        ListValueCurrentAchievement[9] = GameData.SaveAchievement.Executor;
    }

    private void GetListIdAchievement()
    {
        ListIdAchievement.Clear();
        for (int i = 1; i < 11; i++)
        {
            ListIdAchievement.Add(PlayerPrefs.GetInt("Achievement" + i));
        }
    }
    public int CheckClamp()
    {
        NumberAchievementCanClaim = 0;
        CheckAchievement();
        GetListIdAchievement();
        for (int i = 0; i < ListValueCurrentAchievement.Count; i++)
        {
            if (CheckClamp(i))
                NumberAchievementCanClaim++;
        }
        return NumberAchievementCanClaim;
    }
    private bool CheckClamp(int _index)
    {
        bool checkClamp = false;
        // A level of 5 or more never counts as claimable. Otherwise the current value is compared
        // with the threshold for that level; e.g. level 2 with TotalRequest[2] of 50 and a value
        // of 60 is claimable.
        if (ListIdAchievement[_index] < 5)
        {
            checkClamp = ListValueCurrentAchievement[_index] >= ArrayDataItem[_index].AchiSetting.TotalRequest[ListIdAchievement[_index]];
        }
        return checkClamp;
    }
    #region Daily Quest

    public void CheckCompleteQuest()
    {
        // Active quests that reached their target become Completed. The total counts both new and
        // earlier completions, so claimed quests are not counted. The list is saved only once it
        // holds three or more entries.
        NumDailyQuestComplete = 0;
        for (int i = 0; i < DailyQuestData.UsedQuest.Count; i++)
        {
            if (DailyQuestData.UsedQuest[i].State == (int)QuestState.Active)
            {
                var questIndex = DailyQuestData.UsedQuest[i].Index;
                if (QuestDataCount.QuestCountData[questIndex] >= GameData.Instance.QuestData.DailyQuest[questIndex].Target)
                {
                    DailyQuestData.UsedQuest[i].State = (int)QuestState.Completed;
                    NumDailyQuestComplete++;
                }
            }
            else if (DailyQuestData.UsedQuest[i].State == (int)QuestState.Completed)
            {
                NumDailyQuestComplete++;
            }
        }

        if (DailyQuestData.UsedQuest.Count >= 3)
        {
            SaveListQuestData();
        }

        OnCheckQuestCompleted?.Invoke();
    }

    public void ResetCount()
    {
        NumEnemiesKilled.Clear();
        NumBossKilled.Clear();
        // 14 regular and 4 boss counters, indexed by EnemyType.
        for (int i = 0; i < 14; i++)
            NumEnemiesKilled.Add(0);
        for (int i = 0; i < 4; i++)
            NumBossKilled.Add(0);
    }

    public void AddMoreCount()
    {
        // Pads to the same sizes without losing counts already collected.
        while (NumEnemiesKilled.Count < 14)
            NumEnemiesKilled.Add(0);
        while (NumBossKilled.Count < 4)
            NumBossKilled.Add(0);
    }

    public void StatiticData()
    {
        List<DailyQuestData> listQuest = GameData.Instance.QuestData.DailyQuest;
        for (int i = 0; i < 3; i++)
        {
            // A missing slot is filled with a new quest, which GetNewQuest adds to UsedQuest, so
            // UsedQuest reaches three before indexing.
            if (DailyQuestData.UsedQuest.Count < i + 1)
            {
                Debug.Log(DailyQuestData.UsedQuest.Count + "|" + DailyQuestData.AvaibleQuest.Count);
                DailyQuestData.GetNewQuest();
                SaveListQuestData();
            }
            // The kills for the quest's enemy type are taken from the boss list when IsBoss is set
            // and from the regular list otherwise; this happens whatever the quest's state.
            CurQuestInfor infor = DailyQuestData.UsedQuest[i];
            if (listQuest[infor.Index].IsBoss)
            {
                int index = (int)listQuest[infor.Index].EnemyType;
                QuestDataCount.QuestCountData[infor.Index] += NumBossKilled[index];
            }
            else
            {
                int index = (int)listQuest[infor.Index].EnemyType;
                QuestDataCount.QuestCountData[infor.Index] += NumEnemiesKilled[index];
            }
        }
        // Run counters are zeroed after being added, so the same kills are not counted twice.
        ResetCount();
        SaveData();
        CheckCompleteQuest();
    }

    public void SaveListQuestData()
    {
        string data = JsonUtility.ToJson(DailyQuestData);
        PlayerPrefs.SetString(ListQuestKey, data);
    }

    public void LoadListQuestData()
    {
        // The day is compared as a short date string. A new day resets the counts and rolls new
        // quests; the same day reloads the JSON, rebuilding the lists if it parses to null.
        // Today's date is then stored.
        if (PlayerPrefs.GetString(QuestDay, string.Empty) != DateTime.Now.ToShortDateString())
        {
            QuestDataCount.Reset();
            DailyQuestData.RandomListQuest();
            SaveListQuestData();
        }
        else
        {
            string data = PlayerPrefs.GetString(ListQuestKey);
            DailyQuestData = JsonUtility.FromJson<DailyQuestStatiticData>(data);
            if (DailyQuestData == null)
            {
                QuestDataCount.Reset();
                DailyQuestData = new DailyQuestStatiticData();
                DailyQuestData.RandomListQuest();
                SaveListQuestData();
            }
        }
        AddMoreCount();
        PlayerPrefs.SetString(QuestDay, DateTime.Now.ToShortDateString());
    }

    public void FillAllMission()
    {
        // Sets every count to 200, which completes any target up to 200.
        for (int i = 0; i < QuestDataCount.QuestCountData.Count; i++)
        {
            QuestDataCount.QuestCountData[i] = 200;
        }
    }

    public void CheckNotifyAchiement()
    {
        // Stores 1 when any achievement can be claimed, otherwise 0.
        PlayerPrefs.SetInt("NotificationAchiement", CheckClamp() > 0 ? 1 : 0);
    }
    #endregion
}
