/*
 * Manages tutorial food: `spawnedFood` maps each food id to its live controller, and `pooledFood`
 * queues deactivated controllers for reuse. Food appears through `CreateFoodParticle`, which takes
 * from the pool first and otherwise instantiates the prefab with a trigger circle collider. Food
 * disappears through `ReturnFoodToPool`, which deactivates it, unmaps it and enqueues it.
 * `RespawnEatenFood` recycles the controllers of eaten ids in place for new data, spawns any extra
 * data fresh and returns leftover eaten ids to the pool. `SpwanFoods` creates food one per frame
 * at random points in the main camera's view, using `screenRatio` from `Awake` for the view width.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Calleza.Packets;
using EatMe.Character;
using System.Linq;
using EatMe.Food;
using BranoVex.Util;
using BranoVex.Audio;
using Vector2 = UnityEngine.Vector2;

namespace EatMe.Tutorial
{
    public class TutorialFoodSpawner : EatMe.Scripts.Util.MonoSingleton<TutorialFoodSpawner>
    {
        public FoodController SpawnPrefab;

        public float screenRatio;

        // Dictionary with food id
        protected readonly Dictionary<long, FoodController> spawnedFood = new Dictionary<long, FoodController>();

        // Queue pool
        protected readonly Queue<FoodController> pooledFood = new Queue<FoodController>();

        /// <summary>
        /// Scratch list reused by `RespawnEatenFood`, which clears it at the start of every call.
        /// </summary>
        protected List<FoodData> foodToBeSpawned = new List<FoodData>();

        protected virtual float DefaultFoodRadius
        {
            get { return 0.75f; }
        }

        protected void FoodsEaten(short[] foodIds, long eaterId = -1)
        {
            foreach (var id in foodIds)
            {
                FoodEaten(id, eaterId);
            }
        }

        /// <summary>
        /// Food Eaten Core logic
        /// </summary>
        /// <param name="foodId">food Id</param>
        /// <param name="eaterId">who eaten this food</param>
        protected void FoodEaten(long foodId, long eaterId = -1)
        {
            // An id with no live controller gives null and is ignored.
            FoodController food = GetFoodController(foodId);
            if (food != null)
            {
                ReturnFoodToPool(food);
            }
        }

        public void RespawnEatenFood(List<short> eatenFood, IEnumerable<FoodData> newFood)
        {
            foodToBeSpawned.Clear();
            foreach (var foodData in newFood)
            {
                // Each new food is paired with the first remaining eaten id. For example, with
                // eaten [3, 7] and three new foods, the controllers of 3 and 7 are reused and the
                // third food is spawned fresh. If id 3 has no live controller, it is never removed
                // from the list, so all three foods are spawned fresh and 3 and 7 go to
                // `FoodsEaten` at the end.
                FoodController controller = eatenFood.Any() ? GetFoodController(eatenFood.FirstOrDefault()) : null;
                if (controller != null)
                {
                    eatenFood.Remove((short)controller.FoodId);

                    lock (spawnedFood)
                    {
                        // The entry under the old id is removed before the controller takes the
                        // new data; `AddToSpawnedList` then maps it under whatever `FoodId` it
                        // reports afterwards.
                        spawnedFood.Remove(controller.FoodId);
                    }

                    controller.UpdateController(foodData);
                    AddToSpawnedList(controller);
                }
                else
                {
                    foodToBeSpawned.Add(foodData);
                }
            }

            if (foodToBeSpawned.Any()) // spawn food that are lefted
            {
                SpawnFood(foodToBeSpawned.ToArray());
            }
            // Eaten ids that got no new data are returned to the pool.
            if (eatenFood.Any()) // spawnfood left Over
            {
                FoodsEaten(eatenFood.ToArray(), -1);
            }
        }

        public void SpawnFood(FoodData[] foodData)
        {
            Array.ForEach(foodData, food =>
            {
                CreateFoodParticle(food);
            });
        }

        public void ReturnFoodToPool(FoodController food)
        {
            // Resetting the name and hiding the object come before the unmapping, and an id that
            // is already absent is simply skipped.
            food.gameObject.name = "Food";
            food.gameObject.SetActive(false);

            lock (spawnedFood)
            {
                if (spawnedFood.ContainsKey(food.FoodId))
                {
                    spawnedFood.Remove(food.FoodId);
                }
            }

            lock (pooledFood)
            {
                pooledFood.Enqueue(food);
            }
        }

        protected FoodController GetFoodController(long foodId = -1)
        {
            FoodController foundFood;
            // `TryGetValue` leaves `foundFood` null on a miss, so an unknown id returns null.
            spawnedFood.TryGetValue(foodId, out foundFood);

            return foundFood;
        }

        protected FoodController GetPooledController()
        {
            lock (pooledFood)
            {
                // `Dequeue` throws on an empty queue, so callers check `Count` first, as
                // `CreateFoodParticle` does.
                return pooledFood.Dequeue();
            }
        }

        protected FoodController CreateFoodParticle(FoodData food)
        {
            FoodController particle = pooledFood.Count == 0 ? CreateNewFoodParticle() : GetPooledController();
            particle.UpdateController(food);
            particle.gameObject.SetActive(true);
            AddToSpawnedList(particle);

            return particle;
        }

        protected void AddToSpawnedList(FoodController controller)
        {
            lock (spawnedFood)
            {
                // A second controller with an id that is already mapped replaces the first, which
                // is then no longer tracked by id.
                if (!spawnedFood.ContainsKey(controller.FoodId))
                {
                    spawnedFood.Add(controller.FoodId, controller);
                }
                else
                {
                    spawnedFood[controller.FoodId] = controller;
                }
            }
        }

        protected FoodController CreateNewFoodParticle()
        {
            var newParticle = Instantiate(SpawnPrefab) as FoodController;
            // The collider radius of 0.5 is in the particle's local space, so this 0.75 scale
            // shrinks it to 0.375.
            newParticle.transform.localScale = Vector3.one * DefaultFoodRadius;
            newParticle.transform.SetParent(transform);

            // Add collider bounds
            var collider = newParticle.gameObject.AddComponent<CircleCollider2D>();
            collider.isTrigger = true;
            collider.radius = 0.5f;

            return newParticle;
        }

        public void RemoveAllFood()
        {
            // `ToList` copies the values first, because `ReturnFoodToPool` removes entries from
            // `spawnedFood` while this loop runs.
            spawnedFood.Values.ToList().ForEach(ReturnFoodToPool);
        }

        public int TotalFood
        {
            get
            {
                return spawnedFood.Count;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Width over height, for example 1920 / 1080 ≈ 1.78, used by `RandomPosition` to size
            // the horizontal range.
            screenRatio = (float)Screen.width / Screen.height;
        }

        // Tutorial stuff
        private short LastFoodId = short.MinValue;
        private IEnumerator SpwanFoodInOrder(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // The id is incremented before use, so the first id is -32767; after 32767 the
                // counter resets to `short.MinValue`, ids start again at -32767, and a reused id
                // replaces any live mapping.
                var foodData = new FoodData
                {
                    FoodId = ++LastFoodId,
                    Position = ConvertVector2(RandomPosition())
                };
                var controller = CreateFoodParticle(foodData);

                if (LastFoodId >= Int16.MaxValue)
                    LastFoodId = short.MinValue;

                // Yielding once per iteration spreads the spawns over frames, one food per frame.
                yield return null;
            }
        }

        public void SpwanFoods(int count)
        {
            StartCoroutine(SpwanFoodInOrder(count));
        }
        /// <summary>
        /// The controller for the id is queued for reuse and unmapped, then one food is spawned.
        /// `StartCoroutine` runs up to the first yield at once, so that food is created during this
        /// call.
        /// </summary>
        public void RespawnEatenFood(short id)
        {
            if (spawnedFood.ContainsKey(id))
            {
                pooledFood.Enqueue(spawnedFood[id]);
                spawnedFood.Remove(id);
            }
            SpwanFoods(1);
        }

        protected virtual Calleza.Packets.Vector2 ConvertVector2(Vector2 position)
        {
            return new Calleza.Packets.Vector2
            {
                X = position.x,
                Y = position.y,
            };
        }

        protected virtual Vector2 RandomPosition()
        {
            // `orthographicSize` is half the view height, so the half width is that times
            // `screenRatio`. For example, a size of 5 at a ratio of 1.78 gives x within ±8.9 and y
            // within ±5 of the camera.
            var cam = Singleton<TutorialStateService>.Instance.GetMainCamera();

            // Get position
            var horExtent = cam.orthographicSize * screenRatio;
            Vector2 pos = cam.transform.position;
            var min = pos - new Vector2(horExtent, cam.orthographicSize);
            var max = pos + new Vector2(horExtent, cam.orthographicSize);

            return new Vector2(UnityEngine.Random.Range(min.x, max.x), UnityEngine.Random.Range(min.y, max.y));
        }
    }

}
