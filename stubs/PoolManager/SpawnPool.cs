// Stand-in for PathologicalGames PoolManager: SpawnPoolsDict and SpawnPool, beside PoolManager in src/PathologicalGames.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	/// <summary> The spawn pools of the game by name; a pool adds itself when it wakes. </summary>
	public class SpawnPoolsDict
	{
		private readonly Dictionary<string, SpawnPool> m_Pools = new Dictionary<string, SpawnPool>();

		public SpawnPool this[string poolName]
		{
			get { return m_Pools[poolName]; }
		}

		internal void Add(string poolName, SpawnPool pool)
		{
			m_Pools[poolName] = pool;
		}

		internal void Remove(string poolName, SpawnPool pool)
		{
			SpawnPool current;
			if (m_Pools.TryGetValue(poolName, out current) && current == pool)
				m_Pools.Remove(poolName);
		}
	}

	/// <summary>
	/// Keeps instances of prefabs for reuse. Spawn hands out a despawned instance of the prefab if
	/// there is one, else a new one made under the pool; Despawn hides an instance and keeps it
	/// for the next Spawn. The pool is known by its GameObject's name.
	/// </summary>
	public class SpawnPool : MonoBehaviour
	{
		private readonly Dictionary<Transform, Transform> m_PrefabOf = new Dictionary<Transform, Transform>();
		private readonly Dictionary<Transform, List<Transform>> m_Despawned = new Dictionary<Transform, List<Transform>>();
		private string m_PoolName;

		private void Awake()
		{
			m_PoolName = gameObject.name;
			PoolManager.Pools.Add(m_PoolName, this);
		}

		private void OnDestroy()
		{
			PoolManager.Pools.Remove(m_PoolName, this);
		}

		public Transform Spawn(Transform prefab)
		{
			List<Transform> despawned;
			if (m_Despawned.TryGetValue(prefab, out despawned))
			{
				while (despawned.Count > 0)
				{
					Transform reused = despawned[despawned.Count - 1];
					despawned.RemoveAt(despawned.Count - 1);
					if (reused != null)
					{
						PoolManagerUtils.SetActive(reused.gameObject, true);
						return reused;
					}
				}
			}

			GameObject go = Instantiate(prefab.gameObject) as GameObject;
			Transform inst = go.transform;
			inst.parent = transform;
			m_PrefabOf[inst] = prefab;
			return inst;
		}

		/// <summary> Hides instance and puts it under parent until it is spawned again. </summary>
		public void Despawn(Transform instance, Transform parent)
		{
			Transform prefab;
			if (!m_PrefabOf.TryGetValue(instance, out prefab))
				return;

			PoolManagerUtils.SetActive(instance.gameObject, false);
			instance.parent = parent;

			List<Transform> despawned;
			if (!m_Despawned.TryGetValue(prefab, out despawned))
			{
				despawned = new List<Transform>();
				m_Despawned.Add(prefab, despawned);
			}
			if (!despawned.Contains(instance))
				despawned.Add(instance);
		}
	}
}
