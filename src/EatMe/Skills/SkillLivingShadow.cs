/*
 * Tracks whether the living shadow skill is still active by comparing a stored end frame with the
 * world's current render frame.
 */
using EatMe.Character;
using EatMe.Scripts.Util;

namespace EatMe.Skills
{
	public class SkillLivingShadow : ActiveSkill
    {
        int activeEffectEndFrameId;
        public override SkillType SkillType { get { return SkillType.LIVING_SHADOW; } }
        protected override bool IsSkillInActiveMode
        {
            get
            {
                // The check is strictly greater, so an end frame of 120 counts as active at frame
                // 119 but not at frame 120.
                return activeEffectEndFrameId > MonoSingleton<WorldService>.Instance.CurrentRenderFrame;
            }
        }

        public void SetSkillData(int endFrameId, CharacterController fishController, bool isMyPlayerCaster, float cooldownTimer)
        {
            this.activeEffectEndFrameId = endFrameId;
            SetSkillData(fishController, isMyPlayerCaster, cooldownTimer);
        }
    }
}
