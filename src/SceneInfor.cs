using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Layout and waves of one arena. Boundaries are relative to the arena's position; enemy positions
/// are relative to the spawner that places them.
/// </summary>
[System.Serializable]
public class SceneInfor
{
    [System.Serializable]
    public class EnemyInfor
    {
        public EnemyType Type;
        public Vector3 Position;
    }

    [System.Serializable]
    public class Wave
    {
        public WaveType Type = WaveType.SpawnEnemy;
        /// <summary>
        /// A boss wave spawns its entries from the boss list and shows the boss health bar.
        /// </summary>
        public bool IsBossWave;
        public List<EnemyInfor> Enemies = new List<EnemyInfor>();
    }

    public float Top;
    public float Bottom;
    public float Left;
    public float Right;
    public float TargetZoom;
    public Vector3 Position;
    /// <summary>
    /// Scale of the boundary trigger; zero keeps the trigger's own scale.
    /// </summary>
    public Vector3 Size;
    public List<Wave> Waves = new List<Wave>();
}
