/*
 * Tracks mode completion per level as LevelStars records, each holding three flags that start
 * false.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OwnedLevelStarRanking
{
    public List<LevelStars> Datas = new List<LevelStars>();
    /// <summary>
    /// Builds dataCount fresh records, replacing the list from the field initializer.
    /// </summary>
    public OwnedLevelStarRanking(int dataCount)
    {
        Datas = new List<LevelStars>();
        for (int i = 0; i < dataCount; i++)
        {
            Datas.Add(new LevelStars());
        }
    }
}

[CreateAssetMenu(fileName = "LevelStarRanking", menuName = "Data/LevelStarRanking")]
public class LevelStarRankingData : ScriptableObject
{
    public List<LevelStars> Datas = new List<LevelStars>();
}

[System.Serializable]
public class LevelStars
{
    public bool[] Modes;
    public LevelStars()
    {
        Modes = new bool[3];
    }
}
