/*
 * Plays the solar flare skill: the caster sees a flare object at its own position, scaled by the
 * effective radius and hidden after 0.9 seconds by a coroutine. A fish hit by another player's
 * flare gets a separate target overlay parented to its fish view, and the fish controller switches
 * its own flare status along with it. Both objects are instantiated on first use and then reused.
 */
using UnityEngine;
using System.Collections;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using EatMe.Character;
using EatMe.Scripts.Util;

namespace EatMe.Skills
{
	public class SkillSolarFlare : BaseSkill
	{
		public override SkillType SkillType {get{return SkillType.SOLAR_FLARE;}}


		/// <summary>
		/// Used directly as the x and y scale of the flare object, so a radius of 3 gives a scale
		/// of (3, 3, 1).
		/// </summary>
		public float EffectedRadius;
		private GameObject _skillObject;
		private GameObject _skillTarget;

		public void ActivateSkill()
		{
			this.ActivateSkill<SkillSolarFlare>();
		}


		/// <summary>
		/// Stores the radius after the shared skill data, so it must be called before the effect
		/// plays for that radius to apply.
		/// </summary>
		public void SetSkillData(EatMe.Character.CharacterController fishController, bool isMyPlayerCaster, float effectiveRadius, float cooldown)
		{
			base.SetSkillData (fishController, isMyPlayerCaster, cooldown);
			this.EffectedRadius = effectiveRadius;
		}

		protected override void PlaySkillEffectActivatedByMyFish()
		{
			
			base.PlaySkillEffectActivatedByMyFish();
			if (_skillObject == null)
			{
				var prefab = Singleton<ServiceSkills>.Instance.GetSkillPrefabObject(SkillType.ToString());
				_skillObject = MonoBehaviour.Instantiate (prefab) as GameObject;
			}

			// With an eater id of 7 the name becomes "SOLAR_FLARE_7".
			_skillObject.name = SkillType + "_" + this.FishController.EaterId;
			_skillObject.transform.position = this.gameObject.transform.position;
			_skillObject.transform.localScale = new Vector3 (EffectedRadius, EffectedRadius, 1);

			_skillObject.SetActive(true);

			// Each play starts its own coroutine, which calls the removal hook 0.9 seconds later.
			StartCoroutine(StopSkillEffectOnMyPlayer());
		}

		System.Collections.IEnumerator StopSkillEffectOnMyPlayer()
		{
			yield return new WaitForSeconds(0.9f);
			RemoveSkillEffectActivatedByMyfish();
		}

		protected override void RemoveSkillEffectActivatedByMyfish()
		{
			base.RemoveSkillEffectActivatedByMyfish ();
			_skillObject.SetActive(false);
			// Returns the reused object to unit scale once it is hidden; the next play sets the
			// radius scale again.
			_skillObject.transform.localScale = Vector3.one;
		}

		protected override void PlaySkillEffectActivatedByOtherFish ()
		{
			base.PlaySkillEffectActivatedByOtherFish ();
			StatusSolarFlareEffect (true);
		}

		private void StatusSolarFlareEffect(bool _status)
		{
			// Loading comes first because the overlay is only created on first need, and it must
			// exist before it is toggled.
			LoadSolarFlareTargetPrefab ();
			_skillTarget.SetActive (_status);
			FishController.StatusSolarFlareEffect(_status);
		}

		protected override void RemoveSkillEffectActivatedByOtherFish ()
		{
			base.RemoveSkillEffectActivatedByOtherFish ();
			StatusSolarFlareEffect (false);
		}

		void LoadSolarFlareTargetPrefab()
		{
			if (_skillTarget == null)
			{
				var prefab = Singleton<ServiceSkills>.Instance.GetSkillPrefabObject(SkillUtil.SOLAR_FLARED_FISH);
				_skillTarget = MonoBehaviour.Instantiate (prefab) as GameObject;
				// Passing false keeps the prefab's local position, rotation and scale under the
				// fish view.
				_skillTarget.transform.SetParent(this.FishController.fishView.transform, false);
				// Moving it to the last sibling puts it after the fish view's other children in
				// hierarchy order.
				_skillTarget.transform.SetAsLastSibling ();
				FishController.AddSpriteRenderers (_skillTarget.GetComponentsInChildren<SpriteRenderer> (true));
			}
		}


	}
}
