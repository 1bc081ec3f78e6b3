// Stand-in for PoolManager (Path-o-logical Games; namespace PathologicalGames) with the project's
// in-game effect pool: working spawn pools. A pool instantiates prefabs loaded by name through
// Resources under its own object and keeps despawned (deactivated) instances for reuse.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		static SpawnPool _poolOfIngameEffects;

		/// <summary>The in-game effect pool, on a "PoolOfIngameEffects" object made on first use (again after it was destroyed).</summary>
		public static SpawnPool PoolOfIngameEffects
		{
			get
			{
				if (_poolOfIngameEffects == null)
					_poolOfIngameEffects = new GameObject("PoolOfIngameEffects").AddComponent<SpawnPool>();
				return _poolOfIngameEffects;
			}
		}

		/// <summary>True while the in-game effect pool exists.</summary>
		public static bool IsEnablePoolOfIngameEffects
		{
			get { return _poolOfIngameEffects != null; }
		}
	}

	public class SpawnPool : MonoBehaviour
	{
		readonly Dictionary<Transform, string> _spawned = new Dictionary<Transform, string>();
		readonly Dictionary<string, List<Transform>> _despawned = new Dictionary<string, List<Transform>>();

		/// <summary>Activates a despawned instance of the prefab, or instantiates Resources.Load&lt;GameObject&gt;(prefabName) under the pool.</summary>
		public Transform Spawn(string prefabName)
		{
			Transform instance = null;
			List<Transform> free;
			if (_despawned.TryGetValue(prefabName, out free))
			{
				free.RemoveAll(t => t == null);
				if (free.Count > 0)
				{
					instance = free[free.Count - 1];
					free.RemoveAt(free.Count - 1);
				}
			}
			if (instance == null)
			{
				instance = Instantiate(Resources.Load<GameObject>(prefabName)).transform;
				instance.SetParent(transform);
			}
			_spawned[instance] = prefabName;
			instance.gameObject.SetActive(true);
			return instance;
		}

		/// <summary>Deactivates a spawned instance, puts it back under the pool and keeps it for reuse.</summary>
		public void Despawn(Transform instance)
		{
			string prefabName;
			if (!_spawned.TryGetValue(instance, out prefabName)) return;
			_spawned.Remove(instance);
			if (instance == null) return;
			instance.gameObject.SetActive(false);
			instance.SetParent(transform);
			List<Transform> free;
			if (!_despawned.TryGetValue(prefabName, out free)) _despawned[prefabName] = free = new List<Transform>();
			free.Add(instance);
		}

		/// <summary>Despawns the instance after seconds of engine time (unless it was despawned meanwhile).</summary>
		public void Despawn(Transform instance, float seconds)
		{
			StartCoroutine(DespawnLater(instance, seconds));
		}

		IEnumerator DespawnLater(Transform instance, float seconds)
		{
			yield return new WaitForSeconds(seconds);
			Despawn(instance);
		}

		public void DespawnAll()
		{
			foreach (Transform instance in new List<Transform>(_spawned.Keys)) Despawn(instance);
		}
	}
}
