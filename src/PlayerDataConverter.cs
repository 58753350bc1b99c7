/*
 * Maps a player's old level number to a new one: GetConvertedLevel finds the entry whose id
 * matches, and that entry returns the row whose oldLevel matches.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "PlayerDataConverter", menuName = "Datas/RawData/PlayerDataConverter")]
public class PlayerDataConverter : ScriptableObject
{
    public PlayerLevelConverted[] Datas;

    public LevelConverted GetConvertedLevel(int id , int oldLevel)
    {
        var p = Array.Find(Datas, i => i.id == id);
        // An unknown id, or no row for oldLevel, gives null.
        if (p == null)
            return null;

        return p.GetNewLevel(oldLevel);
    }

}
[Serializable]
public class PlayerLevelConverted
{
    public int id;
    public LevelConverted[] levels;

    public LevelConverted GetNewLevel(int oldLevel)
    {
        return Array.Find(levels, i => i.oldLevel == oldLevel);
    }

}

[Serializable]
public class LevelConverted
{
    public int oldLevel;
    public int newLevel;
}
