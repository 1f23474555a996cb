/*
 * Suicide attack skill whose active state comes from a render frame id rather than a timer: it
 * counts as active until the world's current render frame reaches the stored end frame.
 */
using UnityEngine;
using BranoVex.Util;
using EatMe.Scripts.Util;

namespace EatMe.Skills
{
	public class SkillSuicideAttack : ActiveSkill
	{
		private int activeEffectEndFrameId;

		public override SkillType SkillType {get{return SkillType.SUICIDE_ATTACK;}}


		protected override bool IsSkillInActiveMode
		{
			get
			{
				// Strictly greater: with an end frame of 120 the skill is active on frame 119 and
				// inactive from frame 120.
				return activeEffectEndFrameId > MonoSingleton<WorldService>.Instance.CurrentRenderFrame;
			}
		}
			
		public void SetSkillData(int endFrameId, EatMe.Character.CharacterController fishController , bool isMyPlayerCaster, float cooldownTimer)
		{
			activeEffectEndFrameId = endFrameId;
			SetSkillData(fishController, isMyPlayerCaster, cooldownTimer);
		}
	}
}
