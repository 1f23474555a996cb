/*
 * Keeps a pool of instances of one prefab: SpawnItem takes a queued instance or instantiates a new
 * one under this object, gives it data and records it in _spawned, while Disable deactivates an
 * item and queues it for reuse. DisableAllItems feeds Disable a copy of _spawned in batches
 * through a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EatMe.Scripts.Util;
using BranoVex.Util;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Pool
{
	public abstract class PoolSpawner<T, U> : MonoSingleton<PoolSpawner<T, U>> where T : MonoBehaviour, IPoolItem<U>
	{
		public T PrefabToSpawn;

		public float DepthZ;

		protected readonly List<T> _spawned = new List<T>();
		protected readonly Queue<T> _pooled = new Queue<T>();

		protected List<T> SpawnItems(U[] itemData)
		{
			var spawnedItems = new List<T>();
			Array.ForEach(itemData, item => spawnedItems.Add(SpawnItem(item)));
			return spawnedItems;
		}

		private T InstantiateNewItem(Transform parent = null)
		{
			var newItem = Instantiate(PrefabToSpawn);
			newItem.transform.SetParent(parent ?? transform);
			return newItem;
		}

		protected void Disable(T item)
		{
			if (item != null)
			{
				item.gameObject.SetActive(false);
				_spawned.Remove(item);
				_pooled.Enqueue(item);
			}
		}

		protected void DisableAllItems(bool forceCleanup = false)
		{
			// Copies _spawned because Disable removes from it; forceCleanup passes int.MaxValue as
			// the batch size instead of 10.
			StartCoroutine(GameObjectUtil.ExecuteInBatches<T>(_spawned.ToList(), Disable, forceCleanup ? int.MaxValue : 10, typeof(T).FullName));
		}

		protected T GetItem(long itemId)
		{
			return _spawned.FirstOrDefault(item => item.Id == itemId);
		}

		protected T SpawnItem(U itemData)
		{
			var item = _pooled.Count > 0 ? _pooled.Dequeue() : InstantiateNewItem(transform);

			item.SetData(itemData);
			item.OnDestroyed += () => { _spawned.Remove(item); };
			_spawned.Add(item);

			return item;
		}

		public void SpawnExisting<V>(V[] datas) where V : IPoolItem<V>
		{
			foreach (var data in datas)
			{
				// Unity's bool conversion of a component is false for null, so only ids already in
				// _spawned log an error.
				if (GetItem(data.Id))
				{
					Debug.LogError($"Spawning {typeof(V).ToString().Replace("Data", string.Empty)}: {data.Id} already exists!");
				}
			}
		}
	}
}
