/*
 * Speed-up skill for SkillType.SPEED_UP, started through ActiveSkill and stopped through
 * DeactivateSkill. Each of its four effect hooks runs the base behaviour and then goes through
 * PlaySuperSpeedEffect, which does its work only while FishController is set.
 */
using UnityEngine;
using BranoVex.Util;

using EatMe.Character;
using EatMe.Scripts.Util;

namespace EatMe.Skills
{
	public class SkillSuperSpeed : BaseSkill
	{
		public override SkillType SkillType {get{return SkillType.SPEED_UP;}}

		private GameObject _skillSpeedUp;

		public void ActiveSkill()
		{
			this.ActivateSkill<SkillSuperSpeed>();
		}

		public void DeactivateSkill()
		{
			this.DeactivateSkill<SkillSuperSpeed>();
		}


		protected override void PlaySkillEffectActivatedByMyFish ()
		{
			base.PlaySkillEffectActivatedByMyFish ();
			PlaySuperSpeedEffect (true);
		}
		protected override void PlaySkillEffectActivatedByOtherFish ()
		{
			base.PlaySkillEffectActivatedByOtherFish ();
			PlaySuperSpeedEffect (true);
		}
		protected override void RemoveSkillEffectActivatedByMyfish ()
		{
			base.RemoveSkillEffectActivatedByMyfish ();
			PlaySuperSpeedEffect (false);
		}


		protected override void RemoveSkillEffectActivatedByOtherFish ()
		{
			base.RemoveSkillEffectActivatedByOtherFish ();
			PlaySuperSpeedEffect (false);
		}



		/// <summary>
		/// Skips everything when FishController is null, so a hook that fires before the controller
		/// is assigned does nothing beyond the base call.
		/// </summary>
		private void PlaySuperSpeedEffect (bool flag)
		{
			if (FishController != null)
			{
				LoadSpeedUpPrefab ();
			}
		}

		private void LoadSpeedUpPrefab()
		{
		}

	}
}
