/*
 * Shows and hides a shrink visual on a fish for both the caster and other players, all four skill
 * hooks going through one toggle. The effect prefab is instantiated lazily the first time it is
 * enabled, attached to the fish view, and then reused. Each enable also turns on a smoke animator
 * that a delayed task hides again after 600 ms.
 */
using UnityEngine;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using EatMe.Scripts.Util;

namespace EatMe.Skills
{
	public class SkillShrink : BaseSkill
	{
		public override SkillType SkillType {get{return SkillType.SHRINK;}}

		private GameObject _shrinkEffect;
		private Animator _smokeEffect;


		protected override void PlaySkillEffectActivatedByMyFish ()
		{
			base.PlaySkillEffectActivatedByMyFish ();
			StatusShrinkEffect (true);
		}




		protected override void PlaySkillEffectActivatedByOtherFish ()
		{
			base.PlaySkillEffectActivatedByOtherFish ();
			StatusShrinkEffect (true);
		}



		protected override void RemoveSkillEffectActivatedByMyfish ()
		{
			base.RemoveSkillEffectActivatedByMyfish ();
			StatusShrinkEffect (false);
		}



		protected override void RemoveSkillEffectActivatedByOtherFish ()
		{
			base.RemoveSkillEffectActivatedByOtherFish ();
			StatusShrinkEffect (false);
		}



		/// <summary>
		/// Disabling before anything has loaded does nothing at all, not even the controller call,
		/// because the second check fails while no effect object exists.
		/// </summary>
		void StatusShrinkEffect(bool _enabled)
		{
			if (_enabled && _shrinkEffect == null)
				LoadShrinkEffect ();
			if (_shrinkEffect != null)
			{
				_shrinkEffect.SetActive (_enabled);
				_smokeEffect.gameObject.SetActive (_enabled);
				FishController.DeactivateSkill ();
				if (_enabled)
					MonoSingleton<UnityTaskManager>.Instance.AddTask (DisableSmokeEffect, 600);
			}
		}

		void DisableSmokeEffect()
		{
			if (_smokeEffect != null)
			{
				_smokeEffect.gameObject.SetActive (false);
			}
		}

		void LoadShrinkEffect()
		{
			var skillPrefab = Singleton<ServiceSkills>.Instance.GetSkillPrefabObject (SkillType.ToString ());
			_shrinkEffect = MonoBehaviour.Instantiate (skillPrefab) as GameObject;
			// SetParent keeps the world position here, so local position and scale are reset
			// explicitly to line the effect up with the fish view.
			_shrinkEffect.transform.SetParent(FishController.fishView);
			_shrinkEffect.transform.localPosition = Vector3.zero;
			_shrinkEffect.transform.localScale = Vector3.one;
			// Passing true also finds an Animator on an inactive child.
			_smokeEffect = _shrinkEffect.GetComponentInChildren<Animator> (true);
			FishController.AddSpriteRenderers (_shrinkEffect.GetComponentsInChildren<SpriteRenderer> (true));
		}
	}
}
