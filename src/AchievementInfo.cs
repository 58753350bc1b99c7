using System;
using UnityEngine;

/// <summary>
/// One achievement with the title it unlocks and the reward it pays. Progress and claim are kept
/// in PlayerPrefs under keys built from the ID.
/// </summary>
[Serializable]
public class AchievementInfo
{
    public AchievementID ID;
    public string Description;
    public int Needed;
    /// <summary>
    /// An isAdd achievement adds each number to its progress; any other keeps the highest number
    /// it is given, so a level of 5 then 3 leaves 5.
    /// </summary>
    public bool isAdd;
    public TitleInfo titleInfo;
    public RewardInfo rewardInfo;

    public int Progress
    {
        get => PlayerPrefs.GetInt(Key, 0);
        set => PlayerPrefs.SetInt(Key, value);
    }

    public bool Claimed => PlayerPrefs.GetInt("Claim" + Key, 0) == 1;

    /// <summary>
    /// Claimable once Progress reaches Needed, and only once.
    /// </summary>
    public bool Canclaim => Progress >= Needed && !Claimed;

    public void Claim()
    {
        PlayerPrefs.SetInt("Claim" + Key, 1);
    }

    public void AddProgress(int number)
    {
        if (isAdd)
        {
            Progress += number;
        }
        else if (number > Progress)
        {
            Progress = number;
        }
    }

    public void ResetProgress()
    {
        Progress = 0;
    }

    public string Key => "Achievement2019_" + ID;
}
