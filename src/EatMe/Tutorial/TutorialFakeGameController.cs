/*
 * Runs a timed practice match. It spawns the player fish and ten computer fish off-screen, counts
 * the player's kills, and drives every computer fish's controller from its own update until a
 * 20-second timer runs out. The fish list and the controller dictionary keyed by EaterId are kept
 * in step: InitComputerFishs fills both, and OnRemoveFish, triggered by each fish's OnRemoveEvent,
 * empties both for that fish. OnStart must run first, because it subscribes to the world's
 * player-eat event, spawns the fish and sets the step to STARTED. OnEnd undoes that setup, clears
 * the fish and reports completion.
 */
using System.Collections.Generic;
using System.Linq;
using EatMe.Character;
using EatMe.Scripts.Util;
using BranoVex.Util;
using SmartLocalization;
using UnityEngine;

namespace EatMe.Tutorial
{
	public class TutorialFakeGameController : TutorialBaseController {
		public enum Step
		{
			NONE,
			STARTED,
			COMPLECTED
		}

		/// <summary>
		/// InitComputerFishs indexes this array by spawn index, so it must hold at least
		/// TOTAL_FISHES_TO_SPAWN entries.
		/// </summary>
		public static readonly string[] FAKE_GAME_FISH_NAMES = new string[]
		{
			"Bob",
			"Jackie",
			"Mr. Cool",
			"Anti Noob",
			"Over 9000",
			"Jason Borne",
			"Muahahaha",
			"Calleza",
			"Don't eat me!",
			"Bianca"
		};

		private const int TOTAL_FISHES_TO_SPAWN = 10;

		private float timer;

		private Step currentStep;

		public List<TutorialFishController> computerFishs;

		/// <summary>
		/// Maps each computer fish's EaterId (its instance ID) to the controller component added to
		/// that fish.
		/// </summary>
		public Dictionary<int, TutorialComputerEatFishController> computerEatFishControllers;

		public override TutorialState state
		{
			get
			{
				return TutorialState.FAKE_GAME;
			}
		}

		public override bool isCompleted
		{
			get
			{
				return currentStep == Step.COMPLECTED;
			}
		}

		/// <summary>
		/// The collections are created in Awake because InitComputerFishs and ClearFishs use them
		/// without null checks.
		/// </summary>
		private void Awake()
		{
			computerFishs = new List<TutorialFishController>();
			computerEatFishControllers = new Dictionary<int, TutorialComputerEatFishController>();
		}

		private void InitComputerFishs()
		{
			ClearFishs();
			Camera mainCamera = Singleton<TutorialStateService>.Instance.GetMainCamera();
			// The screen corners are converted to world space to get the visible rectangle used
			// for spawn placement.
			Vector3 bottomLeft = mainCamera.ScreenToWorldPoint(Vector3.zero);
			Vector3 topRight = mainCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
			float viewWidth = Mathf.Abs(topRight.x - bottomLeft.x);
			float viewHeight = Mathf.Abs(topRight.y - bottomLeft.y);
			for (int i = 0; i < TOTAL_FISHES_TO_SPAWN; i++)
			{
				float offsetX = Random.Range(0f - viewWidth / 2f, viewWidth / 2f);
				float offsetY = Random.Range(0f - viewHeight / 2f, viewHeight / 2f);
				// A negative offset is added to the left edge and a positive one to the right
				// edge, so x always falls outside the view. For example, with edges −10 and 10, an
				// offset of −4 gives −14 and an offset of 3 gives 13. The y axis works the same
				// way, so every fish spawns off-screen.
				float x = ((!(offsetX < 0f)) ? (topRight.x + offsetX) : (bottomLeft.x + offsetX));
				float y = ((!(offsetY < 0f)) ? (topRight.y + offsetY) : (bottomLeft.y + offsetY));
				int hairId = 100;
				Vector3 position = new Vector3(x, y);
				string name = FAKE_GAME_FISH_NAMES[i];
				// The last two arguments cycle through the spawn index modulo 7 and modulo 3.
				TutorialFishController tutorialFishController = MonoSingleton<TutorialWorldService>.Instance.SpawnComputerFishForEatFishTutorial((short)hairId, position, name, (sbyte)(i % 7), (sbyte)(i % 3));
				tutorialFishController.AllowEat();
				TutorialComputerEatFishController tutorialComputerEatFishController = tutorialFishController.gameObject.AddComponent<TutorialComputerEatFishController>();
				tutorialFishController.OnRemoveEvent += OnRemoveFish;
				computerFishs.Add(tutorialFishController);
				// On a duplicate EaterId, the newer controller replaces the older one and a
				// warning is logged. Both fish stay in computerFishs.
				if (computerEatFishControllers.ContainsKey(tutorialFishController.EaterId))
				{
					computerEatFishControllers[tutorialFishController.EaterId] = tutorialComputerEatFishController;
					BranoVex.Util.Debug.LogWarning("!!! An element with the same key already exists in the dictionary. " + tutorialFishController.EaterId);
				}
				else
				{
					computerEatFishControllers.Add(tutorialFishController.EaterId, tutorialComputerEatFishController);
				}
			}
			MonoSingleton<TutorialWorldService>.Instance.KillCount = 0;
			MonoSingleton<TutorialGameUI>.Instance.UpdatePlayerKills(0);
		}

		private void OnPlayerEatFish(TutorialFishController fish)
		{
			MonoSingleton<TutorialWorldService>.Instance.KillCount++;
			MonoSingleton<TutorialGameUI>.Instance.UpdatePlayerKills(MonoSingleton<TutorialWorldService>.Instance.KillCount);
		}

		/// <summary>
		/// Destroys only the added controller component, not the fish. It expects fish.EaterId to
		/// be in the dictionary, because the indexer throws for a missing key.
		/// </summary>
		private void OnRemoveFish(TutorialFishController fish)
		{
			Object.Destroy(computerEatFishControllers[fish.EaterId]);
			fish.OnRemoveEvent -= OnRemoveFish;
			computerFishs.Remove(fish);
			computerEatFishControllers.Remove(fish.EaterId);
		}

		private void ClearFishs()
		{
			// Iterates over a copy, because OnRemoveFish removes entries from computerFishs during
			// the loop.
			computerFishs.ToList().ForEach(delegate(TutorialFishController fish)
			{
				OnRemoveFish(fish);
				MonoSingleton<TutorialFishSpawner>.Instance.RemoveFish(fish);
			});
			computerFishs.Clear();
			computerEatFishControllers.Clear();
		}

		public override void OnStart()
		{
			MonoSingleton<TutorialWorldService>.Instance.OnPlayerEatFishEvent += OnPlayerEatFish;
			MonoSingleton<TutorialUI>.Instance.SetHeader(LanguageManager.Instance.GetTextValue("TutorialFakeGameHeader"));
			MonoSingleton<TutorialGameUI>.Instance.EnableMovementControl(true);
			MonoSingleton<TutorialGameUI>.Instance.EnableLeaderboard(true);
			MonoSingleton<TutorialGameUI>.Instance.EnableTimer(true);
			MonoSingleton<TutorialGameUI>.Instance.EnableSplitButton(true, false);
			MonoSingleton<TutorialGameUI>.Instance.EnablePooButton(true, false);
			MonoSingleton<TutorialWorldService>.Instance.SpawnPlayerFish(200, 0);
			MonoSingleton<TutorialWorldService>.Instance.PlayerParentFish.AllowEat();
			InitComputerFishs();
			// The match lasts 20 seconds. OnUpdate counts this down by frame time.
			timer = 20f;
			ChangeStep(Step.STARTED);
		}

		private void Update()
		{
			if (currentStep == Step.STARTED)
			{
				OnUpdate();
			}
		}

		public override void OnUpdate()
		{
			timer -= Time.deltaTime;
			MonoSingleton<TutorialGameUI>.Instance.UpdateTimer(timer);
			// When the timer expires, OnEnd clears the dictionary, so the loop below then does
			// nothing for this frame.
			if (timer <= 0f)
			{
				OnEnd();
			}
			// Iterates over a snapshot of the keys, and ContainsKey skips any controller removed
			// earlier in the same pass, so removals during MainUpdate don't break enumeration.
			foreach (int eaterId in computerEatFishControllers.Keys.ToList())
			{
				if (computerEatFishControllers.ContainsKey(eaterId))
				{
					computerEatFishControllers[eaterId].MainUpdate();
				}
			}
		}

		public override void OnEnd()
		{
			// Unsubscribes before clearing, so the kill count stops changing once the match is
			// over.
			MonoSingleton<TutorialWorldService>.Instance.OnPlayerEatFishEvent -= OnPlayerEatFish;
			MonoSingleton<TutorialUI>.Instance.SetHeader(string.Empty);
			MonoSingleton<TutorialGameUI>.Instance.EnableMovementControl(false);
			MonoSingleton<TutorialGameUI>.Instance.EnableLeaderboard(false);
			MonoSingleton<TutorialGameUI>.Instance.EnableTimer(false);
			MonoSingleton<TutorialGameUI>.Instance.EnableSplitButton(false, false);
			MonoSingleton<TutorialGameUI>.Instance.EnablePooButton(false, false);
			ClearFishs();
			ChangeStep(Step.COMPLECTED);
			OnCompleted();
		}

		protected void ChangeStep(Step step)
		{
			currentStep = step;
		}
	}
}
