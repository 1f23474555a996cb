/*
 * Keeps the tutorial's fish in two lists: `fishs` for active fish and `pooledFishs` for
 * deactivated fish waiting for reuse. `Awake` creates both lists and loads the prefabs from the
 * "TutorialFishes" resources folder, so it must run before any spawn. `SpawnFish` reuses a pooled
 * fish of the requested type or instantiates a prefab, applies the data, adds the fish to the
 * active list and re-sorts layers. `RemoveFish` moves a fish back to the pool and deactivates it.
 * The query methods filter active fish by owner to count splits or sum their food.
 */
using UnityEngine;
using System.Collections.Generic;
using Calleza.Packets;
using EatMe.Character;
using System.Linq;
using EatMe.Food;
using BranoVex.Util;
using EatMe.Movement;

namespace EatMe.Tutorial
{
    public class TutorialFishSpawner : EatMe.Scripts.Util.MonoSingleton<TutorialFishSpawner>
    {
        public List<TutorialFishController> fishs;
        // Pooled fish
        public List<TutorialFishController> pooledFishs;
        protected List<TutorialFishController> prefabs;

        protected override void Awake()
        {
            base.Awake();
            fishs = new List<TutorialFishController>();
            pooledFishs = new List<TutorialFishController>();
            prefabs = Resources.LoadAll<TutorialFishController>("TutorialFishes").ToList();
        }

        public TutorialFishController SpawnFish(EaterData data)
        {
            // `data.FishId` is read as a `FishType`; a pooled fish of that type is reused,
            // otherwise a prefab is instantiated, and `First` in `CreateNewFish` throws if no
            // prefab has that type.
            var fish = pooledFishs.Count(f => (int)f.fishType == data.FishId) > 0 ? GetPooledFish((FishType)data.FishId) : CreateNewFish((FishType)data.FishId);
            fish.SetFishData(data);
            fishs.Add(fish);
            RefreshCharacterLayers();
            return fish;
        }

        protected TutorialFishController GetPooledFish(FishType fishType)
        {
            // The caller must make sure a pooled fish of this type exists, as `SpawnFish` does
            // with its count check; otherwise `fish` is null here and the next lines throw.
            var fish = pooledFishs.FirstOrDefault(f => f.fishType == fishType);
            pooledFishs.Remove(fish);
            fish.gameObject.SetActive(true);

            // Reset position
            fish.transform.localPosition = Vector3.zero;
            // A reused fish keeps its parent, so zeroing its local transform returns it to the
            // spawner's origin with neutral rotation and unit scale.
            fish.transform.localEulerAngles = Vector3.zero;
            fish.transform.localScale = Vector3.one;

            return fish;
        }

        protected TutorialFishController CreateNewFish(FishType fishType)
        {
            // The new instance is parented under the spawner and reset the same way as a pooled
            // fish, so both paths hand back a fish in the same state.
            var fish = Instantiate(prefabs.First(f => f.fishType == fishType)) as TutorialFishController;
            fish.transform.SetParent(transform);

            // Reset position
            fish.transform.localPosition = Vector3.zero;
            fish.transform.localEulerAngles = Vector3.zero;
            fish.transform.localScale = Vector3.one;

            return fish;
        }

        public void RemoveFish(TutorialFishController fish)
        {
            // Only fish in the active list are pooled, so removing a fish twice logs a warning
            // rather than adding it to the pool a second time.
            if (fishs.Contains(fish))
            {
                fishs.Remove(fish);
                pooledFishs.Add(fish);
                // `OnRemoveFish` runs while the object is still active, before it is hidden.
                fish.OnRemoveFish();
                fish.gameObject.SetActive(false);
            }
            else
            {
                BranoVex.Util.Debug.LogWarning("!!! Trying to Remove Fish but given fish does not contain on list ! " + fish.EaterId);
            }
        }

        public List<TutorialFishController> GetFishsByOwnerId(int ownerId)
        {
            return fishs.Where(fish => fish.OwnerId == ownerId).ToList();
        }

        public int GetTotalFoodCount(List<TutorialFishController> fishs)
        {
            // Sums `FoodCount` over the given list; an empty list gives 0.
            return fishs.Sum(fish => fish.FoodCount);
        }

        // Get total amount of food eater have
        public int GetTotalFoodCount(int OwnerId)
        {
            List<TutorialFishController> myfishs = GetFishsByOwnerId(OwnerId);
            return GetTotalFoodCount(myfishs);
        }

        public int GetNumberOfSplits(int OwnerId)
        {
            // The split count is just the number of active fish owned by that owner, for example 3
            // for a player whose fish has split into three.
            return GetFishsByOwnerId(OwnerId).Count;
        }

        public void RefreshCharacterLayers()
        {
            // Fish are ordered by their own `Compare` before layers are updated.
            fishs.Sort((a,b)=> { return a.Compare(b); });
            var index = fishs.FindIndex(character => character != null && character.isActiveAndEnabled);
            for (int i = 0; i < fishs.Count; i++)
            {
                // Only non-null fish that are active and enabled get the update, and each of them
                // receives the same argument, -10.
                if (fishs[i] != null && fishs[i].isActiveAndEnabled)
                {
                    fishs[i].UpdateLayer(-10);
                }
            }
        }
    }
}
