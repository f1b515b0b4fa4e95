// Stand-in for PoolManager (PathologicalGames): SpawnPool components registered by name. Spawn reuses
// a despawned copy of the same prefab or instantiates one; Despawn deactivates it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName = string.Empty;
		List<KeyValuePair<Transform, Transform>> instances = new List<KeyValuePair<Transform, Transform>>();
		HashSet<Transform> spawned = new HashSet<Transform>();

		void Awake()
		{
			PoolManager.Pools[poolName] = this;
		}

		public Transform Spawn(Transform prefab)
		{
			instances.RemoveAll(i => i.Value == null);
			Transform inst = instances.FirstOrDefault(i => i.Key == prefab && !spawned.Contains(i.Value)).Value;
			if (inst == null)
			{
				inst = Instantiate(prefab, transform);
				inst.name = prefab.name + (instances.Count + 1).ToString("000");
				instances.Add(new KeyValuePair<Transform, Transform>(prefab, inst));
			}
			spawned.Add(inst);
			inst.gameObject.SetActive(true);
			return inst;
		}

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			Transform inst = Spawn(prefab);
			inst.position = pos;
			inst.rotation = rot;
			return inst;
		}

		public void Despawn(Transform instance)
		{
			spawned.Remove(instance);
			instance.gameObject.SetActive(false);
			instance.SetParent(transform, false);
		}

		public bool IsSpawned(Transform instance)
		{
			return spawned.Contains(instance);
		}
	}
}
