/*
 * Tracks the local player's fish that come within a 10-unit trigger circle, so the tutorial fish
 * that owns this object can pick the nearest fish it is large enough to chase. Colliders on the
 * "Players" layer are stored by collider instance ID. Each tracked fish's OnRemoveEvent is
 * subscribed to, so the fish is dropped either when that event fires or when its collider leaves.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using EatMe.Tutorial;
using EatMe.Scripts.Util;

namespace EatMe.Character
{
    public class FishChaseTrigger : MonoBehaviour
    {
        private TutorialFishController myFish;
        private Dictionary<int, TutorialFishController> enteredFishs = new Dictionary<int, TutorialFishController>();

        private void Awake()
        {
            myFish = GetComponentInParent<TutorialFishController>();

            var collider = gameObject.AddComponent<CircleCollider2D>();

            collider.isTrigger = true;

            collider.radius = 10f;
        }

        void OnTriggerEnter2D(Collider2D collider)
        {
            // The layer test runs first, so colliders on other layers never reach the
            // GetComponentInParent lookup.
            if (collider.gameObject.layer == LayerMask.NameToLayer("Players"))
            {
                // Keying by collider ID lets OnTriggerExit2D remove the entry from the collider
                // alone, and a repeated enter for the same collider is ignored.
                int instanceId = collider.GetInstanceID();

                if (!enteredFishs.ContainsKey(instanceId))
                {
                    var fish = collider.gameObject.GetComponentInParent<TutorialFishController>();

                    // Only fish owned by the tutorial's current player are tracked.
                    if (fish.OwnerId == MonoSingleton<TutorialWorldService>.Instance.PlayerId)
                    {
                        fish.OnRemoveEvent += RemoveFish;

                        enteredFishs.Add(instanceId, fish);
                    }
                }
            }
        }

        void OnTriggerExit2D(Collider2D collider)
        {
            int instanceId = collider.GetInstanceID();

            RemoveFish(instanceId);
        }

        void RemoveFish(TutorialFishController fish)
        {
            if (enteredFishs.ContainsValue(fish))
            {
                // Finds the first entry whose fish has the same EaterId, then removes it by key.
                var entry = enteredFishs.FirstOrDefault(item => item.Value.EaterId == fish.EaterId);

                RemoveFish(entry.Key);
            }
        }

        void RemoveFish(int key)
        {
            if (enteredFishs.ContainsKey(key))
            {
                // Unsubscribing before removal stops a later removal event from calling back for a
                // fish that is no longer tracked.
                enteredFishs[key].OnRemoveEvent -= RemoveFish;

                enteredFishs.Remove(key);
            }
        }

        public TutorialFishController GetNearestFish()
        {
            // A fish qualifies when this fish's FoodCount is at least 1.1 times the other fish's
            // count: with FoodCount 22, a fish at 20 qualifies (20 × 1.1 = 22) but one at 21 does
            // not (23.1).
            var smallerFishes = enteredFishs.Values.Where(fish => myFish.FoodCount >= fish.FoodCount * 1.1f).ToList();

            smallerFishes.RemoveAll((fish) => fish == null);

            // 리스트에서 제일 가까운 물고기를 반환

            smallerFishes.Sort((TutorialFishController a, TutorialFishController b) =>
            {
                var distanceA = Vector3.Distance(a.transform.position, myFish.transform.position);

                var distanceB = Vector3.Distance(b.transform.position, myFish.transform.position);

                // Sorting by ascending distance lets FirstOrDefault return the closest fish, or
                // null when no fish qualifies.
                return distanceA.CompareTo(distanceB);
            });

            return smallerFishes.FirstOrDefault();
        }
    }
}
