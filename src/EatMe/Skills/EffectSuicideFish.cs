/*
 * Pulses the sprite's color between MinColor and MaxColor every frame, because |sin(10t)| repeats
 * about every 0.31 seconds.
 */
using UnityEngine;

namespace EatMe.Skills
{
	public class EffectSuicideFish : MonoBehaviour
	{
		public Color MinColor;
		public Color MaxColor;

		private SpriteRenderer _fishSprite;
		void Start()
		{
			_fishSprite = GetComponent<SpriteRenderer>();
		}

		void Update()
		{
			_fishSprite.color = Color.Lerp(MinColor, MaxColor, Mathf.Abs(Mathf.Sin(Time.time * 10)));
		}
	}
}
