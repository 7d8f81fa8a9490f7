// Replaces Core GameKit's PoolBoss, which no registry serves: one pool a prefab name; spawning reuses
// a despawned copy or instantiates one, despawning deactivates it back into its pool. Pools forget
// the copies that a scene load destroyed.
using System.Collections.Generic;
using UnityEngine;

public class PoolItemInfo {
	public readonly List<Transform> SpawnedClones = new List<Transform>();
	internal readonly List<Transform> despawned = new List<Transform>();
}

public static class PoolBoss {
	static readonly Dictionary<string, PoolItemInfo> pools = new Dictionary<string, PoolItemInfo>();

	public static PoolItemInfo PoolItemInfoByName(string name) {
		if (!pools.TryGetValue(name, out var pool)) {
			pools[name] = pool = new PoolItemInfo();
		}
		pool.SpawnedClones.RemoveAll(t => t.gameObject.destroyed);
		pool.despawned.RemoveAll(t => t.gameObject.destroyed);
		return pool;
	}

	public static Transform SpawnInPool(Transform prefab, Vector3 position, Quaternion rotation) {
		var pool = PoolItemInfoByName(prefab.name);
		Transform t;
		if (pool.despawned.Count > 0) {
			t = pool.despawned[0];
			pool.despawned.RemoveAt(0);
		} else {
			t = Object.Instantiate(prefab);
		}
		t.position = position;
		t.rotation = rotation;
		pool.SpawnedClones.Add(t);
		t.gameObject.SetActive(true);
		return t;
	}

	public static void Despawn(Transform t) {
		var pool = PoolItemInfoByName(t.name);
		if (pool.SpawnedClones.Remove(t)) {
			pool.despawned.Add(t);
		}
		t.gameObject.SetActive(false);
	}
}
