/*
 * Food spawner skill, which for the caster and for other players alike asks the fish controller to
 * play its super food effect, only while the fish exists and is alive.
 */
using UnityEngine;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using EatMe.Scripts.Util;

namespace EatMe.Skills
{
	public class SkillSuperFood : BaseSkill
	{
		public override SkillType SkillType {get{return SkillType.FOOD_SPAWNER;}}


		public void ActivateSkill()
		{
			this.ActivateSkill<SkillSuperFood>();
		}

		public void DeactivateSkill()
		{
			this.DeactivateSkill<SkillSuperFood>();
		}


		protected override void PlaySkillEffectActivatedByMyFish ()
		{
			base.PlaySkillEffectActivatedByMyFish ();
			PlaySuperFoodEffect ();
		}


		protected override void PlaySkillEffectActivatedByOtherFish ()
		{
			base.PlaySkillEffectActivatedByOtherFish ();
			PlaySuperFoodEffect();
		}


		private void PlaySuperFoodEffect()
		{
			// The null check comes first, so a missing controller skips the call rather than
			// reading IsAlive.
			if (FishController != null && FishController.IsAlive)
				FishController.PlaySuperFoodEffect ();
		}
	}
}
