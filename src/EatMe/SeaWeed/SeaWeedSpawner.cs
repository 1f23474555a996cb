/*
 * Owns all live sea weed instances, keyed by server id, and recycles despawned ones through a
 * queue instead of destroying them. Spawn, trap and destroy calls arrive by id and are resolved
 * through the dictionary. Despawning removes the entry, resets the controller and queues it for
 * the next spawn. A separate coroutine polls the local player's fish and switches each weed
 * between danger and harmless by distance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EatMe.Character;
using EatMe.Scripts.Util;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Util;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

namespace EatMe.SeaWeed
{
    public class SeaWeedSpawner : MonoSingleton<SeaWeedSpawner>
    {
        private const int DEPTH = 0;

        public SeaWeedController SpawnPrefab;
        /// <summary>
        /// Holds active weeds by id. Despawned instances move to pooledSeaWeed, and CreateSeaWeed
        /// reuses them before calling Instantiate.
        /// </summary>
        private readonly Dictionary<short, SeaWeedController> spawnedSeaWeed = new Dictionary<short, SeaWeedController>();
        private readonly Queue<SeaWeedController> pooledSeaWeed = new Queue<SeaWeedController>();

        public void UpdateSeaweedStates()
        {
            // StopAllCoroutines ends any earlier polling loop so only one runs. It also stops any
            // batched removal that RemoveAllSeaWeed started on this component.
            StopAllCoroutines();
            StartCoroutine(UpdateSeaWeedStates(0.75f));
        }

        public Dictionary<short, SeaWeedController> GetAllSeaWeed()
        {
            return spawnedSeaWeed;
        }

        public void DestroySeaWeed(short seaWeedId)
        {
            // GetSeaWeed already logs a missing id, so a missing weed produces two error logs
            // here.
            var seaWeed = GetSeaWeed(seaWeedId);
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
            var seaWeed = GetSeaWeed(seaWeedId);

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
            Array.ForEach(seaWeedDatas, delegate(SeaWeedData seaWeedData) { CreateSeaWeed(seaWeedData); });
        }

        private SeaWeedController CreateSeaWeed(SeaWeedData seaWeedData)
        {
            SeaWeedController seaWeed;

            // A duplicate id reuses the existing instance and overwrites its scale and position
            // rather than taking a second object.
            if (spawnedSeaWeed.ContainsKey(seaWeedData.SeaWeedId))
            {
                Debug.LogError("Spawning sea weed: " + seaWeedData.SeaWeedId + " but it already exists");
                seaWeed = spawnedSeaWeed[seaWeedData.SeaWeedId];
            }
            else
            {
                seaWeed = pooledSeaWeed.Count == 0 ? CreateNewSeaWeed() : pooledSeaWeed.Dequeue();
            }

            // Scale is the radius on x and y, with z kept at 1: radius 3 gives (3, 3, 1).
            seaWeed.transform.localScale = new Vector3(seaWeedData.radius, seaWeedData.radius, 1);
            spawnedSeaWeed[seaWeedData.SeaWeedId] = seaWeed;

            seaWeed.gameObject.name = "SeaWeed_" + seaWeedData.SeaWeedId;
            seaWeed.SeaWeedId = seaWeedData.SeaWeedId;
            seaWeed.transform.position = new Vector3(seaWeedData.Position.X, seaWeedData.Position.Y, DEPTH);

            return seaWeed;
        }

        public void RemoveAllSeaWeed(bool forceCleanup)
        {
            // Values are copied with ToList because DespawnSeaWeed removes entries from the
            // dictionary. The batch size is 10, or int.MaxValue when forceCleanup is set.
            StartCoroutine(GameObjectUtil.ExecuteInBatches(spawnedSeaWeed.Values.ToList(),DespawnSeaWeed, forceCleanup? int.MaxValue : 10, "SeaWeed"));
        }

        private SeaWeedController GetSeaWeed(short seaWeedId)
        {
            SeaWeedController seaWeed;

            if (!spawnedSeaWeed.TryGetValue(seaWeedId, out seaWeed))
            {
                Debug.LogError("Sea weed not found: " + seaWeedId);
            }

            return seaWeed;
        }

        private void DespawnSeaWeed(SeaWeedController seaWeed)
        {
            spawnedSeaWeed.Remove(seaWeed.SeaWeedId);
            seaWeed.ExecuteDeathAnimation();
            pooledSeaWeed.Enqueue(seaWeed);
        }

        private SeaWeedController CreateNewSeaWeed()
        {
            SeaWeedController seaWeed = Instantiate(SpawnPrefab);
            seaWeed.transform.SetParent(transform);
            return seaWeed;
        }

        private IEnumerator UpdateSeaWeedStates(float refreshInterval = 0.5f)
        {
            while (true)
            {
                // Only the local player's split fish that can currently be trapped are checked.
                // With none, every weed is set harmless.
                var characterControllers = CharacterManager.Instance.GetAllSplitCharactersForOwner(WorldService.Instance.PlayerId).Where(fish => fish.CanGetTrapped()).ToList();

                foreach (var seaWeedController in spawnedSeaWeed.Values)
                {
                    bool isSeaWeedDanger = characterControllers.Any(characterController => seaWeedController.IsFishClose(characterController));

                    seaWeedController.SetMode(isSeaWeedDanger ? SeaWeedMode.Danger : SeaWeedMode.Harmless);
                }

                yield return new WaitForSeconds(refreshInterval);
            }
        }

        private class SeaWeedNotFoundException : Exception
        {
            public short Id;
        }
    }
}
