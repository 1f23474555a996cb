using UnityEngine;
using EatMe.Character;
using EatMe.UI.Game;
using BranoVex.Util;

namespace EatMe.Skills
{
	public class ActiveSkill : BaseSkill
	{
		public ActiveSkill()
		{
		}

		/// <summary>
		/// Gets  a value indicating whether this instance is skill in active mode.
		/// </summary>
		/// <value><c>true</c> if this instance is skill in active mode; otherwise, <c>false</c>.</value>
		protected virtual bool IsSkillInActiveMode { get; set;}

		protected override void PlaySkillEffectOnActivation()
		{
			/* My Fish is controller of this class, and the skill is activated by my laser gun */
			if (FishController.IsMyPlayer && IsMyPlayerActivatedSkill)
			{
				if (IsSkillInActiveMode)
				{
					StartActiveOnEffect();
					PlaySkillEffectActivatedByMyFish();
				}
				else
				{
					RemoveSkillEffectActivatedByMyfish();
				}
			}
			else
			{
				PlaySkillEffectActivatedByOtherFish();
			}
		}

		protected override void RemoveSkillEffectActivatedByMyfish()
		{
			StopActiveOnEffect();
			StartSkillButtonCooldown();
		}
		#region Private Methods

		private void StopActiveOnEffect()
		{
			Singleton<GameController>.Instance.SetActiveSkillStatus(false);
		}

		private void StartActiveOnEffect()
		{
			Singleton<GameController>.Instance.SetActiveSkillStatus(true);
		}

		#endregion
	}
}
