/*
 * Shell skill for SkillType.SHELL. The parameterless wrappers start and stop it through the base
 * generic calls. Each of the four effect hooks runs the base behaviour first, then turns the
 * fish's shell visual on or off through FishController.StatusShellEffect.
 */
using UnityEngine;
using BranoVex.Util;
using EatMe.Scripts.Util;

namespace EatMe.Skills
{
	public class SkillShell : BaseSkill
	{
		public override SkillType SkillType { get { return SkillType.SHELL; } }


		public void ActivateSkill()
		{
			this.ActivateSkill<SkillShell>();
		}

		public void DeactivateSkill()
		{
			this.DeactivateSkill<SkillShell>();
		}

		/// <summary>
		/// The caster path and the other-fish path show the same shell, so both activation hooks
		/// share PlayShellEffect.
		/// </summary>
		protected override void PlaySkillEffectActivatedByMyFish()
		{
			base.PlaySkillEffectActivatedByMyFish();
			PlayShellEffect();
		}

		protected override void PlaySkillEffectActivatedByOtherFish()
		{
			base.PlaySkillEffectActivatedByOtherFish();
			PlayShellEffect();
		}

		protected override void RemoveSkillEffectActivatedByMyfish()
		{
			base.RemoveSkillEffectActivatedByMyfish();
			DisableShellEffect();
		}

		protected override void RemoveSkillEffectActivatedByOtherFish()
		{
			base.RemoveSkillEffectActivatedByOtherFish();
			DisableShellEffect();
		}

		void DisableShellEffect()
		{
			FishController.StatusShellEffect (false);
		}

		void PlayShellEffect()
		{
			FishController.StatusShellEffect (true);
		}
	}
}
