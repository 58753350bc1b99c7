/*
 * Groups string constants into two nested classes, one holding GameObject tag values and one
 * holding object-pool keys, so callers share a single spelling of each value.
 */
using UnityEngine;

/// <summary>
/// The game's shared constants, imported with `using static Const;`.
/// </summary>
public static class Const
{
    public class GameTag
    {
        public const string EnemyTag = "E";
        public const string BoxTag = "O";
        public const string BossTag = "B";
        public const string PlayerTag = "P";
        public const string TowerTag = "T";
        public const string FinishTag = "Finish";
    }

    public class PoolKey
    {
        public const string ItemPoolKey = "IT";
        public const string EnemyPoolKey = "EN";
        public const string EffectPoolKey = "EF";
    }
}
