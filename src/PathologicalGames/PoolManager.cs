using System;
using System.Collections.Generic;

namespace PathologicalGames {
/// <summary>
/// This is a static Object that stores all the SpawnPools instances in a
/// Dictionary<string,SpawnPool> collection. The SpawnPools can be put here 
/// manually by the Dev, or by enabling "Don't Destroy On Load" on any instance
/// of SpawnPool.
/// </summary>

	public static class PoolManager
	{
		/// <summary>
		/// A single static registry of spawn pools, keyed by pool name.
		/// </summary>
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}
}
