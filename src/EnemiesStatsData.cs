/*
 * Maps a player's upgrade level to an integer enemy scaling value. It keeps one table for HP
 * upgrades and one for attack upgrades, and GetEnemyRatio picks the table by flag.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Data/EnemiesStats", fileName = "EnemiesStats")]
public class EnemiesStatsData : ScriptableObject
{
    #region Constant
    public const string path = "Datas/EnemiesStats/EnemiesStats";
    #endregion


    #region Public Variables
    public List<UpgradePlayerStats> PlayersHP;

    public List<UpgradePlayerStats> PlayersAttack;
    #endregion

    public int GetEnemyRatio(bool isPlayerHP, int currentPlayerLv)
    {
        // Levels are 1-based and the lists are 0-based, so level 1 reads entry 0. A level past the
        // table's end, or a null or empty table, yields 0.
        var currentPlayerLV = currentPlayerLv - 1;

        if(isPlayerHP)
        {
            if (PlayersHP == null || PlayersHP.Count <= 0 || currentPlayerLV >= PlayersHP.Count)
                return 0;
            else
                return PlayersHP[currentPlayerLV].EnemyValue;
        }
        else
        {
            if (PlayersAttack == null || PlayersAttack.Count <= 0 || currentPlayerLV >= PlayersAttack.Count)
                return 0;
            else
                return PlayersAttack[currentPlayerLV].EnemyValue;
        }
    }
}

[System.Serializable]
public class UpgradePlayerStats
{
    public int EnemyValue;
}
