/*
 * Serializable per-player progress covering level, experience, owned and equipped avatars and
 * borders, and unseen-notice flags. It also keeps one reward slot every five levels, each with
 * claimable and claimed flags. GetRewardLevel looks a slot up by level ID, or returns all of them.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerRewardProgress
{
    public int ID;

    public bool Claimable;

    public bool Claimed;
}

[System.Serializable]
public class PlayerLevelProgressPref
{
    public string PlayerName;
    public PlayerRewardProgress[] RewardLevels;
    [SerializeField] private int currentLv;
    public int CurrentLv
    {
        get
        {
            // While GameDefine.isUnlockAll is set, reads report level 100 whatever is stored; the
            // setter still writes the stored field.
            if(GameDefine.isUnlockAll)
            {
                return 100;
            }
            return currentLv;
        }
        set
        {
            currentLv = value;
        }
    }

    public int OwnedExp;
    public List<int> OwnedAvatars;
    public List<int> OwnedBorders;

    public int CurrentAvatar;
    public int CurrentBorder;

    public bool[] AvatarNotice;
    public bool[] BorderNotice;

    public PlayerLevelProgressPref(int levelCount)
    {
        CurrentLv = 0;
        OwnedExp = 0;
        OwnedAvatars = new List<int>();
        OwnedBorders = new List<int>();
        // Integer division drops leftover levels: a levelCount of 23 gives 4 slots, with IDs 5,
        // 10, 15 and 20.
        RewardLevels = new PlayerRewardProgress[levelCount / 5];
        AvatarNotice = new bool[] { true, true, true, true, true };
        BorderNotice = new bool[] { true, true, true, true, true };
        for (int i = 0; i < levelCount / 5; i++)
        {
            var reward = new PlayerRewardProgress();
            reward.ID = (i + 1) * 5;
            RewardLevels[i] = reward;
        }
    }

    public PlayerRewardProgress GetRewardLevel(int ID)
    {
        if (RewardLevels == null || RewardLevels.Length == 0)
            return null;
        // Array.Find returns null when no slot has that ID, for example ID 7.
        return System.Array.Find(RewardLevels, x => x.ID == ID);
    }

    public PlayerRewardProgress[] GetRewardLevel()
    {
        if (RewardLevels == null || RewardLevels.Length == 0)
            return null;
        return RewardLevels;
    }
}
