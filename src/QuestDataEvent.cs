/*
 * A ScriptableObject lists quest definitions, while each QuestEventInfo keeps its runtime state in
 * PlayerPrefs instead of the asset. Progress, claimed and selected flags are stored under keys
 * built from the quest ID, so quests sharing an ID share state, and the claim flag's key is
 * "Claim" plus the progress key.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


[Serializable]
[CreateAssetMenu(fileName = "QuestDataEvent", menuName = "Data/QuestDataEvent")]
public class QuestDataEvent : ScriptableObject
{
    public List<QuestEventInfo> Datas;
}


[Serializable]
public class QuestEventInfo
{
    public Sprite Icon;
    public string Name;
    public QuestID ID;
    public QuestDificult Dificult;
    public string Description;
    public int Count;
    public bool isAdd;
    public RewardInfo rewardInfo;

    public int Progress
    {
        set
        {
            PlayerPrefs.SetInt(Key,value);
        }

        get
        {
            return PlayerPrefs.GetInt(Key, 0);
        }
    }

    /// <summary>
    /// Claimable once Progress reaches Count and not yet claimed, e.g. Count 10 with Progress 12.
    /// </summary>
    public bool canClaim => Progress >= Count && !Claimed;
    public bool Claimed
    {
      get
        {
            return PlayerPrefs.GetInt("Claim" + Key, 0) == 1;
        }
    }

    public void Claim()
    {
        PlayerPrefs.SetInt("Claim" + Key, 1);
    }

    public void Resetclaim()
    {
        PlayerPrefs.SetInt("Claim" + Key, 0);
    }

    public void SetClaimAgain()
    {
        PlayerPrefs.SetInt("Claim"+ Key, 0);
    }


    public string Key => "QuestEvent_"+ ID;
    public void AddProgress(int number)
    {
        // Additive quests accumulate; others keep the highest value reported, e.g. Progress 5 then
        // AddProgress(3) leaves 5 and AddProgress(8) sets 8.
        if (isAdd)
        {
            Progress += number;
            PlayerPrefs.SetInt(Key, Progress);
        }
        else
        {
            if (number > Progress)
            {
                Progress = number;
                PlayerPrefs.SetInt(Key, Progress);
            }
            else return;
        }
    }

    public bool Selected
    {
        get
        {
            return PlayerPrefs.GetInt("Selected" + Key, 0) == 1;
        }
    }

    public void Select()
    {
        PlayerPrefs.SetInt("Selected" + Key, 1);
    }

    public void UnSelect()
    {
        PlayerPrefs.SetInt("Selected" + Key, 0);
    }

    public void ResetProgress()
    {
        PlayerPrefs.SetInt(Key, 0);
    }

}
