using BranoVex.Util;
using EatMe.Scripts.Util;
using UnityEngine;

namespace EatMe.Tutorial
{
	// Steers a computer fish of the tutorial's fake match: flees a bigger fish close by, chases a smaller one, else wanders on screen.
	public class TutorialComputerEatFishController : MonoBehaviour
	{
		private const float SIGHT_RANGE = 15f;
		private const float RETARGET_INTERVAL = 1f;

		private TutorialFishController myFish;
		private float retargetTimer;

		private void Awake()
		{
			myFish = GetComponent<TutorialFishController>();
		}

		public void MainUpdate()
		{
			retargetTimer -= Time.deltaTime;
			if (retargetTimer > 0f && myFish.isMoving)
				return;

			retargetTimer = RETARGET_INTERVAL;
			TutorialFishController other = FindClosestOtherFish();
			if (other != null && other.FoodCount > myFish.FoodCount)
			{
				Vector3 away = Vector3.Normalize(transform.position - other.transform.position);
				myFish.UpdateTargetPosition(transform.position + away * SIGHT_RANGE);
			}
			else if (other != null)
			{
				myFish.UpdateTargetPosition(other.transform.position);
			}
			else
			{
				myFish.UpdateTargetPosition(RandomPointOnScreen());
			}
		}

		private TutorialFishController FindClosestOtherFish()
		{
			TutorialFishController closest = null;
			float closestDistance = SIGHT_RANGE;
			foreach (TutorialFishController fish in MonoSingleton<TutorialFishSpawner>.Instance.fishs)
			{
				if (fish == null || fish == myFish || fish.OwnerId == myFish.OwnerId)
					continue;

				float distance = Vector3.Distance(transform.position, fish.transform.position);
				if (distance < closestDistance)
				{
					closestDistance = distance;
					closest = fish;
				}
			}
			return closest;
		}

		private Vector3 RandomPointOnScreen()
		{
			Camera camera = Singleton<TutorialStateService>.Instance.GetMainCamera();
			Vector3 screenPoint = new Vector3(Random.Range(0f, Screen.width), Random.Range(0f, Screen.height));
			return camera.ScreenToWorldPoint(screenPoint);
		}
	}
}
