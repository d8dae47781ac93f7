// Stand-in for Pool Manager (PathologicalGames): a pool component; despawned instances wait under it, inactive.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {
	public class SpawnPool : MonoBehaviour {
		public string poolName = "";

		// spawned instance -> its prefab; prefab -> despawned instances ready for reuse
		readonly Dictionary<Transform, Transform> spawned = new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance);
		readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>(ReferenceEqualityComparer.Instance);

		void Awake() {
			PoolManager.Pools[poolName] = this;
		}

		void OnDestroy() {
			SpawnPool p;
			if (PoolManager.Pools.TryGetValue(poolName, out p) && ReferenceEquals(p, this)) PoolManager.Pools.Remove(poolName);
		}

		public Transform Spawn(Transform prefab) {
			Transform inst = null;
			List<Transform> free;
			if (despawned.TryGetValue(prefab, out free)) {
				free.RemoveAll(x => x == null);
				if (free.Count > 0) {
					inst = free[free.Count - 1];
					free.RemoveAt(free.Count - 1);
				}
			}
			if (inst == null) inst = UnityEngine.Object.Instantiate(prefab);
			inst.SetParent(transform, false);
			spawned[inst] = prefab;
			inst.gameObject.SetActive(true);
			inst.SendMessage("OnSpawned", null, SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		public void Despawn(Transform instance) {
			Transform prefab;
			if ((object)instance == null || !spawned.TryGetValue(instance, out prefab)) {
				Debug.Log("SpawnPool " + poolName + ": Despawn of an instance this pool did not spawn");
				return;
			}
			spawned.Remove(instance);
			if (instance == null) return;
			instance.SendMessage("OnDespawned", null, SendMessageOptions.DontRequireReceiver);
			instance.gameObject.SetActive(false);
			if (this != null) instance.SetParent(transform, false);
			List<Transform> free;
			if (!despawned.TryGetValue(prefab, out free)) despawned[prefab] = free = new List<Transform>();
			free.Add(instance);
		}

		public bool IsSpawned(Transform instance) {
			return (object)instance != null && spawned.ContainsKey(instance);
		}
	}
}
