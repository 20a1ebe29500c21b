// Stand-in for Core GameKit's PoolBoss: spawn reuses a despawned clone of the prefab or makes one; despawn deactivates it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DarkTonic.CoreGameKit
{
    public static class PoolBoss
    {
        static readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        static readonly Dictionary<Transform, string> categories = new Dictionary<Transform, string>();

        static PoolBoss()
        {
            Engine.SceneUnloading += () => prefabOf.Clear();
        }

        /// <summary>The host files each pooled prefab under its category, as the pool's settings do.</summary>
        public static void SetCategory(Transform prefab, string category) { categories[prefab] = category; }

        public static Transform SpawnInPool(Transform transToSpawn, Vector3 position, Quaternion rotation)
        {
            Transform spawned = prefabOf.FirstOrDefault(p => p.Value == transToSpawn && p.Key != null && !p.Key.gameObject.activeSelf).Key;
            if (spawned == null)
            {
                spawned = Object.Instantiate(transToSpawn, position, rotation);
                spawned.gameObject.SetActive(false);
                prefabOf[spawned] = transToSpawn;
            }
            spawned.position = position;
            spawned.rotation = rotation;
            spawned.gameObject.SetActive(true);
            return spawned;
        }

        public static Transform SpawnWithFollow(Transform transToSpawn, Vector3 position, Quaternion rotation, Transform followTarget)
        {
            Transform spawned = SpawnInPool(transToSpawn, position, rotation);
            spawned.SetParent(followTarget);
            return spawned;
        }

        public static void Despawn(Transform transToDespawn)
        {
            if (transToDespawn != null) transToDespawn.gameObject.SetActive(false);
        }

        public static void DespawnAllPrefabsInCategory(string category)
        {
            foreach (var pair in prefabOf.ToList())
                if (pair.Key != null && categories.TryGetValue(pair.Value, out string c) && c == category) Despawn(pair.Key);
        }
    }
}
