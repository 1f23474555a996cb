/*
 * Fades a solar-flare overlay and a corner overlay in and out by tweening their CanvasGroup alpha
 * in coroutines. StartEffect fades the main overlay in. RemoveEffect fades the main overlay out,
 * then the corners, one after the other. Every call first stops all running coroutines, so tweens
 * never overlap.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace EatMe.Skills
{
	public class EffectSolarFlare : MonoBehaviour 
	{
		public CanvasGroup solarFlareImage;
		public CanvasGroup Corners;

		void Awake()
		{
			Corners.alpha = 0;
			solarFlareImage.alpha = 0;
		}

		public void StartEffect(float timeDuration = 0)
		{
			StopAllCoroutines();
			StartCoroutine (TweenColor (solarFlareImage, timeDuration, 0, 1));
		}

		public void RemoveEffect(float timeDuration = 0)
		{
			StopAllCoroutines();
			// StartCoroutine cannot run on an inactive GameObject, so in that case, or when no
			// duration is given, both overlays are hidden at once.
			if (timeDuration > 0 && gameObject.activeInHierarchy) 
			{
				StartCoroutine (StartRemoveEffect (timeDuration));	
			} 
			else 
			{
				solarFlareImage.alpha = 0;
				Corners.alpha = 0;
			}
		}

		private IEnumerator StartRemoveEffect(float timeDuration)
		{
			Corners.alpha = 1;
			yield return StartCoroutine (TweenColor (solarFlareImage, timeDuration, 1, 0));
			yield return StartCoroutine (TweenColor (Corners, timeDuration, 1, 0));
		}

		private IEnumerator TweenColor(CanvasGroup canvas,float duration, float startAlpha,float endAlpha)
		{
			float timer = 0;
			canvas.alpha = startAlpha;
			// When duration is 0 the loop is skipped and alpha jumps to endAlpha. With duration
			// 0.5 and frames of 0.1 s, alpha steps 0.2, 0.4 and so on.
			while(timer < duration)
			{
				yield return new WaitForEndOfFrame();
				timer += Time.deltaTime;
				canvas.alpha = Mathf.Lerp(startAlpha,endAlpha,(timer/duration));
			}
			canvas.alpha = endAlpha;
		}
	}
}
