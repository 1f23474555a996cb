/*
 * Shows a skill's remaining effect time as a rounded seconds label and an image fill that drains
 * from 1 to 0. StartEffect resets the shared timer and starts a per-frame coroutine that subtracts
 * frame time, clamps at zero and redraws; StopEffect zeroes the timer, cancels the countdown and
 * hides the object.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Skills
{
	public class SkillButtonEffectTimeView : MonoBehaviour
	{
		public Image fillAmountImage;
		public TextMeshProUGUI timeText;

		public bool IsSkillTimerRunning => timer > 0f;

		private BranoVex.Util.TaskManager.RepeatableTask countDownTask;

		private Coroutine countDownCoroutine;

		private float timeInSec;
		private float timer;
		private float fillAmountValue;

		private void Awake()
		{
			StopEffect();
		}

		public void StartEffect(float effectTimeInSec)
		{
			// A zero or negative duration hides the view, sets the fill to 0 and starts no
			// countdown.
			bool isActiveSkill = effectTimeInSec > 0;
			gameObject.SetActive(isActiveSkill);

			timeInSec = timer = effectTimeInSec;
			fillAmountValue = isActiveSkill ? 1 : 0;
			UpdateView();

			// Clearing first keeps a restart from running two countdowns on the same timer.
			ClearTask();

			if (isActiveSkill)
				countDownCoroutine = StartCoroutine(StartCountdown());
		}

		public void StopEffect()
		{
			timer = 0;
			ClearTask();
			gameObject.SetActive(false);
		}

		private void ClearTask()
		{
			if (countDownTask != null)
			{
				countDownTask.Cancel();
				countDownTask = null;
			}

			if (countDownCoroutine != null)
			{
				// This stops every coroutine on this behaviour, not only the countdown.
				StopAllCoroutines();
				countDownCoroutine = null;
			}
		}

		private void UpdateView()
		{
			// The "0" format rounds, so 2.6 seconds shows as "3".
			timeText.text = timer.ToString("0");
			fillAmountImage.fillAmount = fillAmountValue;
		}

		private IEnumerator StartCountdown()
		{
			while (timer > 0)
			{
				timer -= Time.deltaTime;
				// Clamping keeps the last frame's fill from going negative; with 5 seconds total
				// and 2.5 left, the fill is 0.5.
				timer =  Mathf.Max(timer, 0);
				fillAmountValue = timer / timeInSec;
				UpdateView();
				yield return null;
			}
		}

		/// <summary>
		/// Performs the same step as the coroutine loop without clamping, and returns true while
		/// time remains.
		/// </summary>
		private bool CountdownUpdate()
		{
			timer -= Time.deltaTime;
			fillAmountValue = timer / timeInSec;
			UpdateView();
			return timer > 0;
		}
	}
}
