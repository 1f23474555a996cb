/*
 * Keeps a registry of sea weed objects keyed by short id, and places, scales and names each one
 * from a SeaWeedData record. Awake seeds ten random entries, SpawnSeaWeed adds more, and
 * DestroySeaWeed and RemoveAllSeaWeed take them away. A removed object plays its death animation
 * and goes into a queue, and CreateSeaWeed draws from that queue before it instantiates the
 * prefab. Every lookup goes through the one dictionary of live objects.
 */
using BranoVex.Util;
using UnityEngine;
using Calleza.Packets;
using System.Collections.Generic;
using System;
using System.Linq;
using EatMe.Scripts.Util;
using Debug = BranoVex.Util.Debug;

namespace EatMe.SeaWeed
{
    public class TutorialBombSpawner : MonoSingleton<TutorialBombSpawner>
    {
        private const int DEPTH = 0;

        public SeaWeedController SpawnPrefab;

        private readonly Dictionary<short, SeaWeedController> spawnedSeaWeed = new Dictionary<short, SeaWeedController>();
        private readonly Queue<SeaWeedController> pooledSeaWeed = new Queue<SeaWeedController>();


        protected override void Awake()
        {
            base.Awake();
            // Seeds ten entries of radius 4 at integer coordinates from -100 to 99, because the
            // int overload of Random.Range excludes its upper bound.
            for (int i = 0; i < 10; ++i)
            {
                var data = new SeaWeedData
                {
                    radius = 4.0f,
                    Position = new Calleza.Packets.Vector2 { X = UnityEngine.Random.Range(-100, 100), Y = UnityEngine.Random.Range(-100, 100) }
                };
                // The id is the data object's hash code cast to short, so only its low 16 bits
                // remain.
                data.SeaWeedId = (short)data.GetHashCode();
                CreateSeaWeed(data);
            }
        }

        public Dictionary<short, SeaWeedController> GetAllSeaWeed()
        {
            // Returns the live dictionary itself, so callers see later spawns and removals.
            return spawnedSeaWeed;
        }

        public void DestroySeaWeed(short seaWeedId)
        {
            SeaWeedController seaWeed = GetSeaWeed(seaWeedId);
            if (seaWeed != null)
            {
                DespawnSeaWeed(seaWeed);
            }
            else
            {
                Debug.LogError("Trying to destory sea weed that does not exist: " + seaWeedId);
            }
        }

        public void SeaWeedTrappedPlayer(short seaWeedId, short eaterId)
        {
            SeaWeedController seaWeed = GetSeaWeed(seaWeedId);
            if (seaWeed != null)
            {
                seaWeed.ShowElectricEffect(eaterId);
            }
            else
            {
                Debug.LogError("trapped player sea weed doesnt exist: " + seaWeedId + " player: " + eaterId);
            }
        }

        public void SpawnSeaWeed(params SeaWeedData[] seaWeedDatas)
        {
            Array.ForEach(seaWeedDatas, seaWeedData =>
            {
                CreateSeaWeed(seaWeedData);
            });
        }

        private SeaWeedController CreateSeaWeed(SeaWeedData seaWeedData)
        {
            SeaWeedController seaWeed;
            // An id that is already present keeps its current object, which only gets its
            // transform and name refreshed.
            if (spawnedSeaWeed.ContainsKey(seaWeedData.SeaWeedId))
            {
                Debug.LogError("Spawning sea weed: " + seaWeedData.SeaWeedId + " but it already exists");
                seaWeed = spawnedSeaWeed[seaWeedData.SeaWeedId];
            }
            else
            {
                // Reuses pooled objects first and instantiates the prefab only when the queue is
                // empty.
                seaWeed = pooledSeaWeed.Count == 0 ? CreateNewSeaWeed() : pooledSeaWeed.Dequeue();
            }

            // The radius sets x and y scale while z stays 1, so radius 4 gives a scale of (4, 4,
            // 1).
            seaWeed.transform.localScale = new Vector3(seaWeedData.radius, seaWeedData.radius, 1);
            spawnedSeaWeed[seaWeedData.SeaWeedId] = seaWeed;
            seaWeed.gameObject.name = "SeaWeed_" + seaWeedData.SeaWeedId;
            seaWeed.SeaWeedId = seaWeedData.SeaWeedId;
            seaWeed.transform.position = new Vector3(seaWeedData.Position.X, seaWeedData.Position.Y, DEPTH);
            return seaWeed;
        }

        /// <summary>
        /// Copies the values to a list because DespawnSeaWeed removes dictionary entries while the
        /// batches run. The batch argument is int.MaxValue when forceCleanup is true and 10
        /// otherwise.
        /// </summary>
        public void RemoveAllSeaWeed(bool forceCleanup)
        {
            // Spread the cleanup over some frames
            StartCoroutine(GameObjectUtil.ExecuteInBatches(spawnedSeaWeed.Values.ToList(), DespawnSeaWeed, forceCleanup ? Int32.MaxValue : 10, "SeaWeed"));
        }

        private SeaWeedController GetSeaWeed(short seaWeedId)
        {
            SeaWeedController seaWeed;
            // On a miss it logs an error and returns null, and each caller then logs its own error
            // as well.
            if (!spawnedSeaWeed.TryGetValue(seaWeedId, out seaWeed))
            {
                Debug.LogError("Sea weed not found: " + seaWeedId);
            }

            return seaWeed;
        }

        private void DespawnSeaWeed(SeaWeedController seaWeed)
        {
            // Removes the id before pooling, so a despawned object can no longer be found by id
            // and its id can be spawned again.
            spawnedSeaWeed.Remove(seaWeed.SeaWeedId);
            seaWeed.ExecuteDeathAnimation();
            pooledSeaWeed.Enqueue(seaWeed);
        }

        private SeaWeedController CreateNewSeaWeed()
        {
            SeaWeedController newSeaWeed = GameObject.Instantiate(SpawnPrefab);
            newSeaWeed.transform.SetParent(transform);
            return newSeaWeed;
        }

        private class SeaWeedNotFoundException : Exception
        {
            public short Id;
        }
    }
}
