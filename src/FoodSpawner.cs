/*
 * Tracks visible food views by id in spawnedFood and keeps hidden ones in the pooledFood queue for
 * reuse. RespawnEatenFood hands eaten views straight to new food and pulls from the queue or
 * instantiates for the rest. It then hides any eaten ids that got no new food. Writes to the
 * dictionary and the queue take a lock on that collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EatMe.Food;
using EatMe.Scripts;
using EatMe.Scripts.Util;
using BranoVex.Util;
using Calleza.Packets;
using UnityEngine;

using Vector3 = UnityEngine.Vector3;

public class FoodSpawner : MonoSingleton<FoodSpawner>
{
    public FoodController SpawnPrefab;
    protected readonly Dictionary<long, FoodController> spawnedFood = new Dictionary<long, FoodController>();
    protected readonly Queue<FoodController> pooledFood = new Queue<FoodController>();
    protected List<FoodData> foodToBeSpawned = new List<FoodData> ();

    protected virtual float DefaultFoodRadius
    {
        get { return EatMe.Scripts.GameData.GameDataContainer.WorldData.DefaultFoodRadius; }
    }


    protected void FoodsEaten(short[] foodIds, long eaterId = -1)
    {
        foreach (var id in foodIds)
        {
            FoodEaten(id, eaterId);
        }
    }

    protected void FoodEaten(long foodId, long eaterId = -1)
    {
        var food = GetFoodController(foodId);
        if (food != null)
        {
            ReturnFoodToPool(food);
        }
    }

    public void RespawnEatenFood(List<short> eatenFood, IEnumerable<FoodData> newFood)
    {
        foodToBeSpawned.Clear ();

        foreach (var food in newFood)
        {
            // Each pass looks only at the first remaining eaten id. With eaten ids [3, 7] and
            // three new items, the first two reuse the views of 3 and 7 and the third is spawned.
            // If the first id has no spawned view, every new item is spawned fresh.
            var eatenFoodController = eatenFood.Any () ? GetFoodController (eatenFood.FirstOrDefault ()) : null;
            if (eatenFoodController != null) 
            {
                eatenFood.Remove ((short)eatenFoodController.FoodId);
                lock (spawnedFood) 
                {
                    // The view is removed under its old id before UpdateController changes FoodId,
                    // then re-added under the new id.
                    spawnedFood.Remove(eatenFoodController.FoodId);
                }
                eatenFoodController.UpdateController (food);
                AddToSpawnedList (eatenFoodController);
            } else {
                foodToBeSpawned.Add(food); //Cache all food which is still needed for this frame to the end.
            }
        }
        if (foodToBeSpawned.Any()) {
            SpawnFood (foodToBeSpawned.ToArray());
        }
        if (eatenFood.Any())
        {
            // Eaten ids left without new food are returned to the pool, and ids with no spawned
            // view are ignored.
            FoodsEaten(eatenFood.ToArray());
        }
    }

    public void SpawnFood(FoodData[] foodData)
    {
        Array.ForEach(foodData, (food) => {
            CreateFoodParticle(food);
        });

    }


    public void ReturnFoodToPool(FoodController food)
    {
        food.gameObject.name = "Food";
        food.Hide();
        lock (spawnedFood)
        {
            if (spawnedFood.ContainsKey(food.FoodId))
            {
                spawnedFood.Remove(food.FoodId);
            }
        }

        lock (pooledFood)
        {
            // The Contains check keeps a controller that is returned twice from being queued
            // twice.
            if (!pooledFood.Contains(food))
            {
                pooledFood.Enqueue(food);
            }
        }
    }

    protected FoodController GetFoodController(long foodId = -1)
    {
        FoodController controller;
        spawnedFood.TryGetValue(foodId, out controller);
        return controller;
    }

    protected FoodController GetPooledController()
    {
        lock (pooledFood)
        {
            return pooledFood.Dequeue ();
        }
    }

    protected FoodController CreateFoodParticle(FoodData food)
    {
        FoodController foodObject;

        // A new instance is created only when the queue is empty.
        foodObject = pooledFood.Count == 0 ? CreateNewFoodParticle() : GetPooledController();

        foodObject.UpdateController(food);

        AddToSpawnedList(foodObject);

        return foodObject;
    }

    protected void AddToSpawnedList (FoodController controller)
    {
        lock(spawnedFood)
        {
            // An existing entry for the same id is replaced by this controller.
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
        var foodObject = Instantiate(SpawnPrefab);
		// Pooled views keep this scale, so it is applied once per instance. A prefab scale of 1
		// with radius 0.3 gives 0.3.
		foodObject.transform.localScale *= DefaultFoodRadius;
        foodObject.transform.SetParent(transform);
        return foodObject;
    }

    public void RemoveAllFood(bool forceCleanup)
    {
		// The values are copied to a list because ReturnFoodToPool removes entries from
		// spawnedFood while the batches run. The batch argument is 25, or int.MaxValue when
		// forceCleanup is set.
		StartCoroutine(GameObjectUtil.ExecuteInBatches(spawnedFood.Values.ToList(), ReturnFoodToPool, forceCleanup ? int.MaxValue : 25, "Food"));
    }
}
