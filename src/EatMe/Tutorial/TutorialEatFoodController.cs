/*
 * Runs the food-eating tutorial step: it spawns the player fish and food, then each frame compares
 * the player fish's scale with two size thresholds. The step moves through EATFOOD_SECOND_HEADER,
 * EATFOOD_COMPLETE and SHOW_BUBBLE, changing the header or bubble text at each one. Per-frame work
 * runs only in the first two of these steps. OnEnd marks the step COMPLETE, and isCompleted
 * reports that.
 */
using EatMe.Scripts.Util;

namespace EatMe.Tutorial
{
	public class TutorialEatFoodController : TutorialBaseController
	{
		public enum Step
		{
			NONE,
			EATFOOD_SECOND_HEADER,
			EATFOOD_COMPLETE,
			SHOW_BUBBLE,
			COMPLETE
		}

		public Step currentStep;

		public UltimateJoystick joystick;

		public TutorialTapControl tap;

		public override TutorialState state
		{
			get
			{
				return TutorialState.EAT_FOOD;
			}
		}

		public override bool isCompleted
		{
			get
			{
				return this.currentStep == Step.COMPLETE;
			}
		}

		/// <summary>
		/// 2.5 × 0.75 = 1.875. Since scale is 1.5 + FoodCount × 0.01, the second header shows at
		/// about 38 food.
		/// </summary>
		private float targetSizeShowSecondHeader
		{
			get
			{
				return this.targetSizeToComplete * 0.75f;
			}
		}

		private float targetSizeToComplete
		{
			get
			{
				return 2.5f;
			}
		}

		/// <summary>
		/// Reads the x scale, which TutorialFishController.UpdateScale sets uniformly from
		/// FoodCount.
		/// </summary>
		public float currentSize
		{
			get
			{
				return MonoSingleton<TutorialWorldService>.Instance.PlayerParentFish.transform.localScale.x;
			}
		}

		private float currentFoodCount
		{
			get
			{
				return MonoSingleton<TutorialWorldService>.Instance.PlayerParentFish.FoodCount;
			}
		}

		/// <summary>
		/// The food count at which the scale reaches targetSizeToComplete: (2.5 − 1.5) / 0.01 =
		/// 100. The progress bar is therefore FoodCount / 100.
		/// </summary>
		private float targetFoodCount
		{
			get
			{
				return (this.targetSizeToComplete - 1.5f) / 0.01f;
			}
		}

		private void Update()
		{
			// Only EATFOOD_SECOND_HEADER and EATFOOD_COMPLETE lie strictly between NONE and
			// SHOW_BUBBLE. Once the bubble shows, the progress bar and the size checks stop
			// updating.
			if (this.currentStep > Step.NONE && this.currentStep < Step.SHOW_BUBBLE)
			{
				this.OnUpdate();
			}
		}

		private void ChangeStep(Step step)
		{
			this.currentStep = step;
		}

		private void ShowSecondHeader()
		{
			this.ChangeStep(Step.EATFOOD_COMPLETE);
			MonoSingleton<TutorialUI>.Instance.SetHeader(SmartLocalization.LanguageManager.Instance.GetTextValue("TutorialEatFoodCompleteHeader"));
			MonoSingleton<TutorialUI>.Instance.SetDescription(string.Empty);
		}

		private void ShowBubble()
		{
			this.ChangeStep(Step.SHOW_BUBBLE);
			MonoSingleton<TutorialUI>.Instance.SetHeader(string.Empty);
			MonoSingleton<TutorialUI>.Instance.ShowBubbleInSwimmingPosition();
			MonoSingleton<TutorialUI>.Instance.bubble.SetText(SmartLocalization.LanguageManager.Instance.GetTextValue("TutorialEatFoodBubble"));
			// Moves the step to SHOW_BUBBLE before starting the 3-second wait, so Update stops
			// calling OnUpdate and ShowBubble cannot run twice.
			base.StartCoroutine(WaitForSecondToEnd(3f));
		}

		public override void OnStart()
		{
			MonoSingleton<TutorialWorldService>.Instance.SpawnPlayerFish(0, 0);
			this.ChangeStep(Step.EATFOOD_SECOND_HEADER);
			MonoSingleton<TutorialFoodSpawner>.Instance.SpwanFoods(100);
			MonoSingleton<TutorialGameUI>.Instance.EnableMovementControl(true);
			MonoSingleton<TutorialUI>.Instance.SetDescription(SmartLocalization.LanguageManager.Instance.GetTextValue("TutorialEatFoodDesc"));
			MonoSingleton<TutorialUI>.Instance.SetHeader(SmartLocalization.LanguageManager.Instance.GetTextValue("TutorialEatFoodHeader"));
			MonoSingleton<TutorialUI>.Instance.EnableTutorialProgressBar(true);
			MonoSingleton<TutorialUI>.Instance.UpdateTutorialProgressBar(0f);
		}

		public override void OnUpdate()
		{
			// Progress is not clamped here. Because the player gains 3 food per item, the ratio
			// can pass 1 before the size check fires.
			MonoSingleton<TutorialUI>.Instance.UpdateTutorialProgressBar(this.currentFoodCount / this.targetFoodCount);
			// Each branch advances the step before returning, so each threshold triggers its UI
			// change once.
			if (this.currentStep == Step.EATFOOD_SECOND_HEADER)
			{
				if (this.currentSize >= this.targetSizeShowSecondHeader)
				{
					this.ShowSecondHeader();
				}
			}
			else if (this.currentStep == Step.EATFOOD_COMPLETE && this.currentSize >= this.targetSizeToComplete)
			{
				this.ShowBubble();
			}
		}

		public override void OnEnd()
		{
			this.ChangeStep(Step.COMPLETE);
			MonoSingleton<TutorialUI>.Instance.bubble.Show(false);
			MonoSingleton<TutorialUI>.Instance.EnableTutorialProgressBar(false);
			this.OnCompleted();
		}
	}
}
