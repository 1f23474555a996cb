/*
 * Drives the confusion skill for one fish. When the local player casts it, a shared area view is
 * shown at the fish's position, and a coroutine hides it 0.9 seconds later. When another fish
 * casts it, a confused-fish marker is toggled on this fish instead. Both the area view and the
 * marker are created on first use and then reused, so later casts only reactivate them.
 */
using Calleza.Packets;
using BranoVex.Util;
using UnityEngine;
using EatMe.Character;
using System.Collections;
using CharacterController = EatMe.Character.CharacterController;

namespace EatMe.Skills
{
	public class SkillConfusion : BaseSkill 
	{
		float EffectedRadius;
		float Heading;
		float AngDeg;
        private static GameObject _skillPrefab;
        private GameObject _skillObject;
        private GameObject _confusedFish;

        private SkillConfusionView confusionView;
        
        public override SkillType SkillType { get { return SkillType.CONFUSION; } }

        /// <summary>
        /// Stores the radius that ShowConfusion later uses as the area's scale, after the shared
        /// base data has been set.
        /// </summary>
        public void SetSkillData(CharacterController fishController, bool isMyPlayerCaster, float effectiveRadius, float heading, float angDeg, float cooldown)
        {
            SetSkillData(fishController, isMyPlayerCaster, cooldown);
            this.EffectedRadius = effectiveRadius;
            this.Heading = heading;
            this.AngDeg = angDeg;
        }
        
		public void ActivateSkill()
		{
            ActivateSkill<SkillConfusion>();
		}

		protected override void PlaySkillEffectActivatedByOtherFish()
		{
			base.PlaySkillEffectActivatedByOtherFish();
			StatusReverseControlsEffect(true);
		}

		protected override void PlaySkillEffectActivatedByMyFish()
		{
			base.PlaySkillEffectActivatedByMyFish();
			
            // The view is created once and cached together with its component, and later casts
            // reuse the same instance.
            if(_skillObject == null)
            {
                _skillObject = GameObject.Instantiate(Singleton<ServiceSkills>.Instance.GetSkillPrefabObject(SkillType.ToString()));
                confusionView = _skillObject.GetComponent<SkillConfusionView>();
            }

            confusionView.ShowConfusion(FishController.EaterId, FishController.EvolutionId, EffectedRadius, 
                FishController.transform.position, FishController.FishViewEulerAngles);
			StartCoroutine(StopSkillEffectOnMyPlayer());
		}

		IEnumerator StopSkillEffectOnMyPlayer()
		{
			yield return new WaitForSeconds(0.9f);
			RemoveSkillEffectActivatedByMyfish();
		}

		protected override void RemoveSkillEffectActivatedByMyfish()
		{
			base.RemoveSkillEffectActivatedByMyfish();
			StatusReverseControlsEffect(false);

			// The object is hidden rather than destroyed so the next cast can reuse it, and its
			// scale is put back to one.
			_skillObject.SetActive(false);
			_skillObject.transform.localScale = Vector3.one;
		}

		protected override void RemoveSkillEffectActivatedByOtherFish()
		{
			base.RemoveSkillEffectActivatedByOtherFish();
			StatusReverseControlsEffect(false);
		}

		void StatusReverseControlsEffect(bool _enabled)
		{
			// The marker is spawned only the first time it is enabled, so disabling it before any
			// spawn leaves nothing to toggle.
			if (_enabled && _confusedFish == null)
			{
				SpawnConfusedFishEffect();
			}
			
			if (_confusedFish != null)
			{
				_confusedFish.SetActive(_enabled);
            }
        }

        void SpawnConfusedFishEffect()
        {
            _confusedFish = GameObject.Instantiate(Singleton<ServiceSkills>.Instance.GetSkillPrefabObject(SkillUtil.CONFUSED_FISH));

            // The marker is parented beside the fish view with its local values kept and moved to
            // the last sibling slot before it is handed to the fish controller.
            _confusedFish.transform.SetParent(FishController.fishView.transform.parent, false);

            _confusedFish.transform.SetAsLastSibling();

            FishController.SetAffectedConfusionEffect(_confusedFish);
        }
    }
}
