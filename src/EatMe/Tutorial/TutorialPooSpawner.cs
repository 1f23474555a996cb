/*
 * Supplies poo eggs from a reusable pool. SpawnPoo takes a queued egg or creates a new one, sets
 * its owner, start and target, and subscribes RemoveFishEgg to its OnDestroy event. When that
 * event fires, the egg is deactivated, dropped from the active list and queued for reuse. The
 * one-argument overload aims the egg 20 units behind the fish's facing direction.
 */
using EatMe.Movement;
using EatMe.Scripts.Util;
using BranoVex.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace EatMe.Tutorial {
    public class TutorialPooSpawner : MonoSingleton<TutorialPooSpawner> {
        public TutorialFishEggController prefab;
        public List<TutorialFishEggController> fishEggs;
        public Queue<TutorialFishEggController> pooledFishEggs;

        protected override void Awake() {
            base.Awake();
            fishEggs = new List<TutorialFishEggController>();
            pooledFishEggs = new Queue<TutorialFishEggController>();
        }

        public TutorialFishEggController SpawnPoo(TutorialFishController fish, Vector3 targetPos) {
            // A new egg is created only when the queue is empty, so the number of eggs made equals
            // the most that were active at once.
            TutorialFishEggController fishEgg = pooledFishEggs.Count > 0 ? GetPooledFishEgg() : CreateNewFishEgg();
            fishEgg.SetFishEggData(fish.OwnerId, fish.transform.position, targetPos);
            fishEgg.OnDestroy += RemoveFishEgg;
            fishEggs.Add(fishEgg);
            return fishEgg;
        }

        public TutorialFishEggController SpawnPoo(TutorialFishController fish) {
            Vector3 targetPos = fish.transform.position + (-fish.faceDirection) * 20f;
            return SpawnPoo(fish, targetPos);
        }

        public TutorialFishEggController GetPooledFishEgg() {
            TutorialFishEggController controller = pooledFishEggs.Dequeue();
            controller.gameObject.SetActive(true);
            return controller;
        }

        /// <summary>
        /// New eggs are parented under the spawner at half scale and get a trigger CircleCollider2D
        /// of radius 0.5. A pooled egg keeps that collider when it is reused.
        /// </summary>
        public TutorialFishEggController CreateNewFishEgg() {
            TutorialFishEggController controller = GameObject.Instantiate(prefab);
            controller.transform.SetParent(transform);
            controller.transform.localPosition = Vector3.zero;
            controller.transform.localEulerAngles = Vector3.zero;
            controller.transform.localScale = Vector3.one * 0.5f;
            CircleCollider2D colliderComponent = controller.gameObject.AddComponent<CircleCollider2D>();
            colliderComponent.isTrigger = true;
            colliderComponent.radius = 0.5f;
            return controller;
        }

        /// <summary>
        /// Unsubscribing first keeps a reused egg from carrying two handlers once SpawnPoo
        /// subscribes it again.
        /// </summary>
        public void RemoveFishEgg(TutorialFishEggController fishEgg) {
            fishEgg.OnDestroy -= RemoveFishEgg;
            fishEgg.gameObject.SetActive(false);
            fishEggs.Remove(fishEgg);
            pooledFishEggs.Enqueue(fishEgg);
        }
    }
}
