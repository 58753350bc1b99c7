/*
 * Editor-created asset holding the daily quest definitions that quest counters line up with.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "QuestData", menuName = "GameData/QuestData", order = 1)]
public class QuestData : ScriptableObject
{
    public List<DailyQuestData> DailyQuest = new List<DailyQuestData>();
}
