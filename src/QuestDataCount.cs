/*
 * Keeps one progress counter per daily quest and saves the list as JSON in PlayerPrefs. LoadData
 * must run before SaveData or Reset, and it pads the list with zeros so every quest has a counter.
 */
using System.Collections.Generic;
using UnityEngine;



[System.Serializable]
public class QuestDataCount
{
    public const string QuestDataCountKey = "QuestDataCount";
    public List<int> QuestCountData;

    public void LoadData()
    {
        string Json = PlayerPrefs.GetString(QuestDataCountKey, string.Empty);
        int QuestLength = SingletonBind<GameData>.Instance.QuestData.DailyQuest.Count;
        if (Json == string.Empty)
        {
            for (int i = 0; i < QuestLength; i++)
            {
                QuestCountData.Add(0);
            }
        }
        else
        {
            QuestCountData = JsonHelper.FromJson<int>(Json);
        }

        // For example, a stored [3,1] with four quests becomes [3,1,0,0], while a longer stored
        // list is kept as is.
        while (QuestCountData.Count < QuestLength)
        {
            QuestCountData.Add(0);
        }
    }

    public void SaveData()
    {
        PlayerPrefs.SetString(QuestDataCountKey, JsonHelper.ToJson(QuestCountData));
    }

    public void Reset()
    {
        int QuestCount = QuestCountData.Count;
        for (int i = 0; i < QuestCount; i++)
        {
            QuestCountData[i] = 0;
        }
        SaveData();
    }

}
