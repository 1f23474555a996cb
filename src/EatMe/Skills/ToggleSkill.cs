/*
 * A skill that switches on and off instead of firing once. SetSkillData stores the toggle state
 * alongside the base skill data, and PlaySkillEffectOnActivation uses it to pick the effect and
 * the GameController toggle status.
 */
using UnityEngine;
using BranoVex.Util;
using EatMe.Scripts.Util;
using EatMe.Character;
using EatMe.UI.Game;

namespace EatMe.Skills
{
	public class ToggleSkill : BaseSkill
	{
		public bool isSkillToggleOn { get; private set;}

		public void SetSkillData(bool isSkillOn, EatMe.Character.CharacterController fishController, bool isMyPlayerCaster, float cooldownTimer)
		{
			isSkillToggleOn = isSkillOn;
			base.SetSkillData (fishController, isMyPlayerCaster, cooldownTimer);
		}
		/// <summary>
		/// The toggle branch applies only when the local player's fish cast a player-activated
		/// skill; any other fish just plays the other-fish effect, whatever the toggle state.
		/// </summary>
		protected override void PlaySkillEffectOnActivation()
		{
			if (FishController.IsMyPlayer && IsMyPlayerActivatedSkill)
			{
				if (isSkillToggleOn)
				{
					StartToggleOnEffect();
					PlaySkillEffectActivatedByMyFish();
				}
				else
				{
					RemoveSkillEffectActivatedByMyfish();
					// The cooldown starts only on switching off, so turning the skill on starts no
					// cooldown here.
					StartSkillButtonCooldown();
				}
			}
			else
			{
				PlaySkillEffectActivatedByOtherFish();
			}
		}

		protected override void RemoveSkillEffectActivatedByMyfish ()
		{
			base.RemoveSkillEffectActivatedByMyfish ();
			StopToggleOnEffect ();
		}


		void StopToggleOnEffect()
		{
			Singleton<GameController>.Instance.SetToggleSkillStatus (false);
		}

		void StartToggleOnEffect()
		{
			Singleton<GameController>.Instance.SetToggleSkillStatus (true);
		}
	}
}
