/*
 * Runs the dance party skill. On the caster's side it shows a shared area effect at this
 * component's position, sized by the stored radius, and hides it 0.9 seconds later. On another
 * fish's side it goes through a status hook instead. The effect object is created on first use and
 * then reused.
 */
using Calleza.Packets;
using BranoVex.Util;
using UnityEngine;
using EatMe.Character;
using System.Collections;
using Debug = BranoVex.Util.Debug;
using CharacterController = EatMe.Character.CharacterController;

namespace EatMe.Skills
{
	public class SkillDanceParty : BaseSkill 
	{
		public float EffectedRadius;

        private GameObject _skillObject;

        public override SkillType SkillType { get { return SkillType.DANCE_PARTY; } }

        public void ActivateSkill()
        {
            ActivateSkill<SkillDanceParty>();
        }

        public void DeactivateSkill()
        {
            DeactivateSkill<SkillDanceParty>();
        }

        /// <summary>
        /// The radius set here is read on each cast, so changing it between casts changes the size
        /// of the next effect.
        /// </summary>
        public void SetSkillData(CharacterController fishController, bool isMyPlayerCaster, float effectiveRadius, float cooldown)
        {
            SetSkillData(fishController, isMyPlayerCaster, cooldown);
            this.EffectedRadius = effectiveRadius;
			Debug.Log ("#skill Dance party radius:" + EffectedRadius);
        }

        protected override void PlaySkillEffectActivatedByMyFish()
        {
            base.PlaySkillEffectActivatedByMyFish();
			if (_skillObject == null)
            {
                _skillObject = GameObject.Instantiate(Singleton<ServiceSkills>.Instance.GetSkillPrefabObject(SkillType.ToString()));
            }
            _skillObject.name = SkillType + "_" + FishController.EaterId;
            _skillObject.transform.position = gameObject.transform.position;
            // The radius maps straight to x and y scale, so a radius of 3 gives (3, 3, 1).
            _skillObject.transform.localScale = new Vector3(EffectedRadius, EffectedRadius, 1);
			_skillObject.SetActive(true);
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
			// The object is hidden and its scale reset so the reused object starts neutral before
			// the next cast sets its own scale.
			_skillObject.SetActive(false);
			_skillObject.transform.localScale = Vector3.one;

		}

		protected override void PlaySkillEffectActivatedByOtherFish()
		{
			base.PlaySkillEffectActivatedByOtherFish();

			StatusDancePartyEffect(true);
		}

		protected override void RemoveSkillEffectActivatedByOtherFish()
		{
			base.RemoveSkillEffectActivatedByOtherFish();
			StatusDancePartyEffect(false);
		}

		void StatusDancePartyEffect(bool _enabled)
		{
		}
	}
}
