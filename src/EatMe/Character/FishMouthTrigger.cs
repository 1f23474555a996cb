using System.Collections.Generic;
using UnityEngine;
using EatMe.Food;
using EatMe.Tutorial;
using EatMe.Scripts.Util;

namespace EatMe.Character
{
    // The mouth of a tutorial fish: it eats the food it touches, a fish of another owner a tenth smaller than itself once
    // it may eat, and the player's own split fish once both may regroup (the bigger eats the smaller).
    public class FishMouthTrigger : MonoBehaviour
    {
        private TutorialFishController myFish;
        private readonly List<TutorialFishController> touchingFishs = new List<TutorialFishController>();

        private void Awake()
        {
            myFish = GetComponentInParent<TutorialFishController>();
        }

        void OnTriggerEnter2D(Collider2D collider)
        {
            var food = collider.GetComponent<FoodController>();
            if (food != null)
            {
                myFish.EatFood();
                MonoSingleton<TutorialWorldService>.Instance.EatFood((short)food.FoodId, myFish.OwnerId);
                return;
            }
            var fish = collider.GetComponent<TutorialFishController>();
            if (fish != null && fish != myFish && !touchingFishs.Contains(fish))
            {
                touchingFishs.Add(fish);
            }
        }

        void OnTriggerExit2D(Collider2D collider)
        {
            touchingFishs.Remove(collider.GetComponent<TutorialFishController>());
        }

        private void Update()
        {
            touchingFishs.RemoveAll(fish => fish == null || !fish.isActiveAndEnabled);
            foreach (var fish in touchingFishs.ToArray())
            {
                if (CanEat(fish))
                {
                    touchingFishs.Remove(fish);
                    myFish.EatFish(fish);
                    MonoSingleton<TutorialWorldService>.Instance.EatFish(fish, myFish.OwnerId);
                }
            }
        }

        private bool CanEat(TutorialFishController fish)
        {
            if (fish.OwnerId == myFish.OwnerId)
            {
                return myFish.allowRegroup && fish.allowRegroup && myFish.Compare(fish) > 0;
            }
            return myFish.allowEat && myFish.FoodCount >= fish.FoodCount * 1.1f;
        }
    }
}
