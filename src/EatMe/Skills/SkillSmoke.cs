/*
 * Smoke skill that reports SkillType.SMOKE and marks itself as activated by the player; its
 * generic activate and deactivate overrides only defer to BaseSkill.
 */
using UnityEngine;
using BranoVex.Util;
using EatMe.Scripts.Util;

namespace EatMe.Skills
{
	public class SkillSmoke : BaseSkill
	{
		public override bool IsMyPlayerActivatedSkill { get { return true; } }

		public override SkillType SkillType {get{return SkillType.SMOKE;}}

		public override void ActivateSkill<T> ()
		{
			base.ActivateSkill<T>();
		}

		public override void DeactivateSkill<T> ()
		{
			base.DeactivateSkill<T>();
		}
	}
}
