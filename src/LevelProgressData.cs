/*
 * Asset holding per-level progress records and the experience curve. GetNextLevel returns the
 * record at the given index, or null when the index is out of range. The nested RewardInfor and
 * RewardType describe one reward as a kind plus a count.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelProgressData", menuName = "Datas/LevelProgress", order = 1)]
public class LevelProgressData : ScriptableObject
{
    public static string path = "Datas/LevelProgressNTalent/LevelProgressData";
    public float ExpRatioNeed;
    public List<LevelProgressInfor> Datas;
    public int GetExp(int levelID)
    {
        // For example, levelID 3 with ExpRatioNeed 10 gives (3 * 10)^2 = 900, and the int cast
        // truncates any fraction.
        return (int)Mathf.Pow((levelID * ExpRatioNeed), 2);
    }

    public LevelProgressInfor GetNextLevel(int levelID)
    {
        //Get current level. If levelID = 0 get datas[0]
        if (levelID == 0)
        {
            return Datas[0];
        }
        if (levelID < 0 || levelID >= Datas.Count)
        {
            return null;
        }

        return Datas[levelID];
    }

    [System.Serializable]
    public struct RewardInfor
    {
        public RewardType type;
        public int count;

        public RewardInfor(RewardType type, int count)
        {
            this.type = type;
            this.count = count;
        }
    }

    [System.Serializable]
    public enum RewardType
    {
        Gem,
        Soul,
        UnlockAvatar,
        UnlockBorder
    }
}
