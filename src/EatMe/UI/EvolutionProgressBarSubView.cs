/*
 * Animates one segment of the evolution bar, filling from a lower bound (decraseAmount) to an
 * upper bound (maxAmount) with three stacked images. The green image jumps straight to the new
 * value, while yellow (when rising) or red (when falling) catches up through a delayed tween. Init
 * sets everything at once with no animation. Each UpdateProgressBarRatio call sets a new target
 * and schedules a 0.5 s delay task, which then starts a repeating per-frame task that lerps
 * currentAmount over 0.5 s. Texts and the locked overlay are refreshed from currentAmount at every
 * step.
 */
using UnityEngine;
using UnityEngine.UI;
using EatMe.Scripts.Util;
using BranoVex.Util.TaskManager;
using SmartLocalization;
using TMPro;

namespace EatMe.UI
{
	public class EvolutionProgressBarSubView : MonoBehaviour
	{
		private const float DELAY_TIME_IN_SEC = 0.5f;
		private const float TWEEN_TIME_IN_SEC = 0.5f;
		private const string VALUE_TEXT_FORMAT = "{0:0} / {1:0}";

		public Image greenBar;
		public Image yellowBar;
		public Image redBar;

		public Image lockedRedBar;

		public TextMeshProUGUI valueText;
		public Text normalText;
		private float timer;
		private float timeRatio;

		private float beforeAmount;
		private float targetAmount;
		private float currentAmount;

		private float maxAmount;
		private float decraseAmount;

		private float tweenDirection;

		private SingleTask delayTask;
		private RepeatableTask tweenTask;

		private bool isNextLevelUnlocked;

		/// <summary>
		/// True once the segment is full but the next evolution is still locked, e.g. current 30,
		/// max 30, not unlocked.
		/// </summary>
		private bool isRedBarVisible
		{
			get { return currentAmount >= maxAmount && !isNextLevelUnlocked; }
		}

		private bool isTweenBackward
		{
			get { return tweenDirection < 0f; }
		}

		/// <summary>
		/// False while the amount is still below this segment's lower bound, so neither text is
		/// shown yet.
		/// </summary>
		private bool isEvoluteStarted{
			get { return currentAmount >= decraseAmount; }
		}

		private string eatToEvolve;
		private string unlockToProgress;
		private string maxEvolute;
		private bool isMaxEvoluted;
		private void Awake()
		{
			eatToEvolve = LanguageManager.Instance.GetTextValue("eatToEvolve");
			unlockToProgress = LanguageManager.Instance.GetTextValue("unlockToProgress");
			maxEvolute = LanguageManager.Instance.GetTextValue("maxEvolute");
 		}

		public void Init(float target, float max, float decrease, bool unlocked)
		{
			isNextLevelUnlocked = unlocked;

			// All three amounts start equal, so no tween is pending and every bar shows the same
			// fill.
			beforeAmount = targetAmount = currentAmount = target;
			maxAmount = max;
			decraseAmount = decrease;
			isMaxEvoluted = false;
			float ratio = GetRatio(target);
			greenBar.fillAmount = ratio;
			yellowBar.fillAmount = ratio;
			redBar.fillAmount = ratio;

			UpdateRedBarVisible();
			UpdateTexts();
		}

		public void UpdatePrgressBarToMaxEvoluted(){
			isMaxEvoluted = true;
		}

		public void UpdateProgressBarRatio(float target, float max, float decrease = 0)
		{
			maxAmount = max;
			decraseAmount = decrease;

			// The result is +1 when rising, -1 when falling and 0 when unchanged; 0 skips
			// scheduling a tween below.
			tweenDirection = Mathf.Sign(target - currentAmount);

			float ratio = GetRatio(target);
			greenBar.fillAmount = Mathf.Clamp01(ratio);
			redBar.fillAmount = GetRatio(currentAmount);
			// When falling, yellow drops to the target at once and red shrinks during the tween;
			// when rising, yellow stays at the old value and grows during the tween.
			yellowBar.fillAmount = isTweenBackward ? Mathf.Clamp01(ratio) : GetRatio(currentAmount);

			beforeAmount = currentAmount;
			targetAmount = target;

			UpdateTexts();
			UpdateRedBarVisible();

			if (tweenDirection != 0)
			{
				// A target at or past full only restarts the delay when nothing is pending;
				// otherwise a running tween keeps its timer and continues from the new before and
				// target values.
				if (ratio < 1 || (delayTask == null && tweenTask == null))
				{
					DelayUpdateProgressBar(DELAY_TIME_IN_SEC);
				}
			}
		}

		protected float GetRatio(float current)
		{
			// Maps an amount into this segment's fill, e.g. current 15, lower 10, max 30 gives
			// 5/20 = 0.25; amounts outside the bounds give values below 0 or above 1.
			return (current - decraseAmount) / (maxAmount - decraseAmount);
		}

		protected void DelayUpdateProgressBar(float delayInSec)
		{
			// Cancels pending work so only one delay-then-tween sequence is alive at a time.
			if (delayTask != null)
			{
				delayTask.Cancel();
				delayTask = null;
			}

			if (tweenTask != null)
			{
				tweenTask.Cancel();
				tweenTask = null;
			}

			delayTask = MonoSingleton<UnityTaskManager>.Instance.AddTask(StartTweenProgressBar, (long)(delayInSec * 1000L));
		}

		protected void StartTweenProgressBar()
		{
			delayTask = null;
			timeRatio = timer = 0;
			tweenTask = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(ProgressBarUpdate);
		}

		protected bool ProgressBarUpdate()
		{
			timer += Time.deltaTime;
			timeRatio = timer / TWEEN_TIME_IN_SEC;

			// Mathf.Lerp clamps timeRatio to 1, so the final frame lands exactly on targetAmount.
			currentAmount = Mathf.Lerp(beforeAmount, targetAmount, timeRatio);
			float ratio = GetRatio(currentAmount);

			if (isTweenBackward)
			{
				redBar.fillAmount = ratio;
			}
			else
			{
				yellowBar.fillAmount = ratio;
			}

			UpdateTexts();
			UpdateRedBarVisible();

			// This is true while time remains; once 0.5 s have passed it is false, tweenTask is
			// cleared and false is returned.
			bool isEnded = timer < TWEEN_TIME_IN_SEC;

			if (!isEnded)
			{
				tweenTask = null;
			}

			return isEnded;
		}

		protected void UpdateRedBarVisible()
		{
			lockedRedBar.gameObject.SetActive(isRedBarVisible);
		}

		protected void UpdateTexts()
		{
			// The plain text shows at the very start of an active segment (ratio exactly 0), when
			// the next evolution is locked, or at max evolution; the value text shows only
			// strictly in between.
			normalText.gameObject.SetActive((isEvoluteStarted && GetRatio(currentAmount) == 0) || isRedBarVisible || isMaxEvoluted);
			valueText.gameObject.SetActive(isEvoluteStarted && GetRatio(currentAmount) > 0 && currentAmount < maxAmount && !isRedBarVisible && !isMaxEvoluted);

			valueText.text = string.Format(VALUE_TEXT_FORMAT, currentAmount, maxAmount);		

			normalText.text = isMaxEvoluted ? maxEvolute : (isRedBarVisible ? unlockToProgress : eatToEvolve);
		}
	}
}
