/*
 * A ScriptableObject asset holding per-boss, per-level stat tables, which BuildStat reads as
 * Bosses[(int)BossType].Data[levelIndex].
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BossData", menuName = "GameData/BossData")]
[System.Serializable]
public class BossData : ScriptableObject
{
    public List<BossLevelInfo> Bosses;
}

[System.Serializable]
public class BossLevelInfo
{
    public List<BossDataInfor> Data;
}

[System.Serializable]
public class BossDataInfor : EnemyDataInfor
{
    /// <summary>
    /// Crit chance, limited to 0–1 in the inspector.
    /// </summary>
    [Range(0, 1)]
    public float Crit;

    public float Damage3;
    public DamageInfo DamageInfo3;
}
