/*
 * Pulses an indicator's scale between 0 and 1 while its toggle is active. StartEffect shows the
 * indicator, StopEffect hides it and zeroes its scale.
 */
using UnityEngine;

namespace EatMe.Skills
{
	public class ToggleSkillButtonEffect : MonoBehaviour
	{
		private const float minScale = 0;
		private const float maxScale = 1;

		public bool IsToggleActive => isToggleActive;

		private bool isToggleActive;

		private void Awake()
		{
			// The flag starts false, so the indicator starts hidden at zero scale.
			Reset();
			gameObject.SetActive(isToggleActive);
		}

		private void Update()
		{
			if (isToggleActive)
			{
				// |sin| peaks near 1.57 seconds and returns to 0 at π, so each pulse lasts about
				// 3.14 seconds.
				float value = Mathf.Lerp(minScale, maxScale, Mathf.Abs(Mathf.Sin(Time.time)));
				transform.localScale = new Vector2(value, value);
			}
		}

		public void Reset()
		{
			transform.localScale = Vector3.zero;
		}

		public void StartEffect()
		{
			isToggleActive = true;
			gameObject.SetActive(isToggleActive);
		}

		public void StopEffect()
		{
			isToggleActive = false;
			gameObject.SetActive(isToggleActive);
			Reset();
		}
	}
}
