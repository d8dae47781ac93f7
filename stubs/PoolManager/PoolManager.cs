// Stand-in for Pool Manager (PathologicalGames): named pools that reuse instances of prefabs.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {
	public static class PoolManager {
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();

		static PoolManager() {
			Engine.Resetting += Pools.Clear;
		}
	}
}
