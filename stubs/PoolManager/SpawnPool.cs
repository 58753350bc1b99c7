// Stand-in for PathologicalGames SpawnPool: pools by instantiating prefabs and re-activating despawned instances.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>
    /// Spawn hands out a despawned instance of the prefab, or a new copy when none is free, parents
    /// it, places it and activates it. Despawn deactivates an instance and puts it back under the pool.
    /// </summary>
    public class SpawnPool : MonoBehaviour
    {
        /// <summary>Empty: the object's name without "Pool".</summary>
        public string poolName = "";

        readonly List<Transform> spawned = new List<Transform>();
        readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>();
        readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();

        void Awake()
        {
            if (poolName == "") poolName = gameObject.name.Replace("Pool", "");
            PoolManager.Pools[poolName] = this;
        }

        void OnDestroy()
        {
            if (PoolManager.Pools.TryGetValue(poolName, out var pool) && pool == this) PoolManager.Pools.Remove(poolName);
        }

        public Transform Spawn(Transform prefab) { return Spawn(prefab, Vector3.zero, Quaternion.identity, transform); }
        public Transform Spawn(Transform prefab, Transform parent) { return Spawn(prefab, Vector3.zero, Quaternion.identity, parent); }
        public Transform Spawn(GameObject prefab) { return Spawn(prefab.transform); }
        public Transform Spawn(GameObject prefab, Transform parent) { return Spawn(prefab.transform, parent); }
        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot) { return Spawn(prefab.transform, pos, rot, transform); }

        Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            Transform inst = null;
            if (despawned.TryGetValue(prefab, out var free))
            {
                free.RemoveAll(t => t == null);
                if (free.Count > 0)
                {
                    inst = free[free.Count - 1];
                    free.RemoveAt(free.Count - 1);
                }
            }
            if (inst == null)
            {
                inst = Instantiate(prefab, pos, rot, parent);
                prefabOf[inst] = prefab;
            }
            else
            {
                inst.SetParent(parent);
                inst.position = pos;
                inst.rotation = rot;
            }
            spawned.Add(inst);
            // Unlike the real SpawnPool, which by default broadcasts OnSpawned to the instance
            // (and OnDespawned in Despawn), this stub sends no message.
            inst.gameObject.SetActive(true);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            if (!spawned.Remove(instance))
            {
                Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " was not spawned by this pool.");
                return;
            }
            instance.gameObject.SetActive(false);
            instance.SetParent(transform);
            var prefab = prefabOf[instance];
            if (!despawned.TryGetValue(prefab, out var free)) despawned[prefab] = free = new List<Transform>();
            free.Add(instance);
        }

        public bool IsSpawned(Transform instance)
        {
            return spawned.Contains(instance);
        }

        public void DespawnAll()
        {
            foreach (var inst in spawned.ToArray()) if (inst != null) Despawn(inst);
            spawned.Clear();
        }
    }
}
