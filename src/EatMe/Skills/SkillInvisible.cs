/*
 * Fades a fish in or out when the invisible skill starts or ends, for both caster and target. Each
 * change sets the controller's invisible state and then restarts a 0.5 second tween that feeds
 * progress into the controller on each update.
 */
using Calleza.Packets;
using BranoVex.Util;
using UnityEngine;
using EatMe.Character;
using EatMe.Scripts.Util;
using BranoVex.Util.TaskManager;

namespace EatMe.Skills
{
	public class SkillInvisible : BaseSkill 
	{
		RepeatableTask tweenTask;
		float tweenTimer;
		float tweenDuration = 0.5f;

        public override SkillType SkillType { get { return SkillType.INVISIBLE; } }

        public void ActivateSkill()
        {
            ActivateSkill<SkillInvisible>();
		}

        public void DeactivateSkill()
        {
            DeactivateSkill<SkillInvisible>();
        }

        protected override void PlaySkillEffectActivatedByMyFish()
        {
			base.PlaySkillEffectActivatedByMyFish();
            FishController.StatusInvisibleEffect(true);
			StatusInvisibleEffect();
		}

        protected override void PlaySkillEffectActivatedByOtherFish()
		{
            base.PlaySkillEffectActivatedByOtherFish();
            FishController.StatusInvisibleEffect(true);
			StatusInvisibleEffect();
		}

        protected override void RemoveSkillEffectActivatedByMyfish()
        {
            base.RemoveSkillEffectActivatedByMyfish();
            FishController.StatusInvisibleEffect(false);
            StatusInvisibleEffect();
        }

		protected override void RemoveSkillEffectActivatedByOtherFish()
		{
			base.RemoveSkillEffectActivatedByOtherFish();
            FishController.StatusInvisibleEffect(false);
            StatusInvisibleEffect();
        }

		void StatusInvisibleEffect()
		{
			// Cancelling the running tween first keeps a quick on-then-off switch from having two
			// tasks drive the same fade.
			if (tweenTask != null)
			{
				tweenTask.Cancel();
			}

			tweenTimer = 0;
			tweenTask = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(TweenUpdate);
		}

		/// <summary>
		/// Progress is elapsed time over duration, so after 0.25 seconds it is 0.5. The last call
		/// can pass slightly over 1, for example 0.51 seconds giving 1.02, before it returns false.
		/// </summary>
		bool TweenUpdate()
		{
			tweenTimer += Time.deltaTime;
			FishController.InvisibleEffectUpdate(tweenTimer / tweenDuration);
			return tweenTimer < tweenDuration;
		}
	}
}
