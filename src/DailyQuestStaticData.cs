/*
 * Serializable quest lists stored as JSON: AvaibleQuest is a pool of candidates and UsedQuest
 * holds the quests on screen. The pool is built from the DailyQuest entries whose Zone is below 1.
 * GetNewQuest draws a random candidate that is not already used and zeroes its kill count.
 */
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

[Serializable]
public class CurQuestInfor
{
    /// <summary>
    /// Position in GameData's DailyQuest list, matching QuestId and the QuestCountData key.
    /// </summary>
    public int Index;
    public int State;
}

[Serializable]
public class DailyQuestStatiticData
{
    public List<CurQuestInfor> AvaibleQuest = new List<CurQuestInfor>();
    public List<CurQuestInfor> UsedQuest = new List<CurQuestInfor>();
    /// <summary>
    /// Rebuilds the pool, then moves its first three entries into UsedQuest in list order;
    /// UsedQuest is appended to, not cleared.
    /// </summary>
    public void RandomListQuest()
    {
        AvaibleQuest.Clear();
        // Zone < maxZonePlayed
        int maxZonePlayed = 1;
        var query = GameData.Instance.QuestData.DailyQuest.FindAll(s => s.Zone < maxZonePlayed);
        foreach (var quest in query)
        {
            AvaibleQuest.Add(new CurQuestInfor()
            {
                State = (int)QuestState.Active,
                Index = quest.QuestId
            });
        }
        GetThreeQuest();
    }

    public void RandomListQuest2()
    {
        AvaibleQuest.Clear();
        // Zone < maxZonePlayed
        int maxZonePlayed = 1;
        var query = GameData.Instance.QuestData.DailyQuest.FindAll(s => s.Zone < maxZonePlayed);
        foreach (var quest in query)
        {
            AvaibleQuest.Add(new CurQuestInfor()
            {
                State = (int)QuestState.Active,
                Index = quest.QuestId
            });
        }
    }
    /// <summary>
    /// Takes from the front of the pool and stops early when the pool runs out, so fewer than three
    /// may be added.
    /// </summary>
    public void GetThreeQuest()
    {
        for (int i = 0; i < 3; i++)
        {
            if (AvaibleQuest.Count > 0)
            {
                AvaibleQuest[0].State = (int)QuestState.Active;
                UsedQuest.Add(AvaibleQuest[0]);
                AvaibleQuest.RemoveAt(0);
            }
            else
                break;
        }
    }

    /// <summary>
    /// The pool is rebuilt each call, then drawn at random; a drawn quest already in UsedQuest is
    /// dropped from the pool, so the loop ends with a new quest or an empty pool. E.g. pool
    /// {0,1,2,3} with UsedQuest {0,2} returns 1 or 3. If every candidate is in use, the pool is
    /// refilled, shuffled, and its first entry is added even though that index is already used.
    /// </summary>
    public CurQuestInfor GetNewQuest()
    {
        // Zone < maxZonePlayable
        int maxZonePlayed = 1;
        // khi mà AvaiableQuest rỗng thì start lại công việc còn chưa làm
        RandomListQuest2();
        if (AvaibleQuest.Count == 0)
        {
            RandomListQuest2();
        }
        while (AvaibleQuest.Count > 0)
        {
            var randomIndex = Random.Range(0, AvaibleQuest.Count);
            var quest = AvaibleQuest[randomIndex];
            if (UsedQuest.FindIndex(s => s.Index == quest.Index) != -1) //has
            {
                AvaibleQuest.RemoveAt(randomIndex);
            }
            else
            {
                quest.State = (int)QuestState.Active;
                UsedQuest.Add(quest);
                AvaibleQuest.Remove(quest);
                DailyQuestStatitic.Instance.QuestDataCount.QuestCountData[quest.Index] = 0;
                DailyQuestStatitic.Instance.QuestDataCount.SaveData();
                return quest;
            }
        }
        var query = GameData.Instance.QuestData.DailyQuest.FindAll(s => s.Zone < maxZonePlayed);
        foreach (var quest in query)
        {
            AvaibleQuest.Add(new CurQuestInfor()
            {
                State = (int)QuestState.Active,
                Index = quest.QuestId
            });
        }
        RandomOrderListQuest();
        AvaibleQuest[0].State = (int)QuestState.Active;
        var result = AvaibleQuest[0];
        UsedQuest.Add(AvaibleQuest[0]);
        AvaibleQuest.RemoveAt(0);
        return result;
    }

    /// <summary>
    /// Makes Count swaps between two random positions; a pair can be the same position.
    /// </summary>
    public void RandomOrderListQuest()
    {
        var stackCount = AvaibleQuest.Count;
        for (int i = 0; i < stackCount; i++)
        {
            int index_1 = Random.Range(0, stackCount);
            int index_2 = Random.Range(0, stackCount);
            //Swap random
            CurQuestInfor temp = AvaibleQuest[index_1];
            AvaibleQuest[index_1] = AvaibleQuest[index_2];
            AvaibleQuest[index_2] = temp;
        }
    }
}
