// Stand-in for PathologicalGames PoolManager: the pools, found by name.
using System.Collections.Generic;

namespace PathologicalGames
{
    public static class PoolManager
    {
        /// <summary>Every SpawnPool registers itself here under its poolName when it wakes.</summary>
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }
}
