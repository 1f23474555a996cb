/*
 * Shows a blow-up effect on a fish whenever the skill is played, and hides it when the skill is
 * removed, for both the player's fish and other fish. The effect prefab is instantiated on the
 * first enable and attached to the fish view. Its smoke animator child is hidden 0.75 s after each
 * enable, while the main effect stays visible until removal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BranoVex.Util;
using BranoVex.Network.Packets;
using Calleza.Packets;
using EatMe.UI.Game;
using EatMe.Character;

namespace EatMe.Skills
{
	public class SkillBlowUp : BaseSkill
	{
		GameObject _blowUpEffect;
		Animator _smokeEffect;

        public override SkillType SkillType { get { return SkillType.BLOW_UP; } }

        protected override void PlaySkillEffectActivatedByMyFish()
        {
			base.PlaySkillEffectActivatedByMyFish();
			StatusBlowUpEffect(true);
        }

		protected override void PlaySkillEffectActivatedByOtherFish()
		{
			base.PlaySkillEffectActivatedByOtherFish();
			StatusBlowUpEffect(true);
			}

		protected override void RemoveSkillEffectActivatedByMyfish()
		{
			base.RemoveSkillEffectActivatedByMyfish();
			StatusBlowUpEffect(false);
		}

		protected override void RemoveSkillEffectActivatedByOtherFish()
		{
			base.RemoveSkillEffectActivatedByOtherFish();
			StatusBlowUpEffect(false);
		}

		void StatusBlowUpEffect(bool _enabled)
		{
			// Disabling before the first enable does nothing, because no effect exists yet.
			if (_enabled && _blowUpEffect == null)
			{
				LoadBlowUpEffect();
			}

			if (_blowUpEffect != null)
			{
				_blowUpEffect.SetActive(_enabled);
				_smokeEffect.gameObject.SetActive(_enabled);

				if (_enabled)
				{
					// Each enable starts its own coroutine, so the smoke hides 0.75 s after every
					// activation.
					StartCoroutine(DisableMe());
				}
			}
		}

		IEnumerator DisableMe()
		{
            yield return new WaitForSeconds(0.75f);
			DisableSmokeEffect();
        }

		void DisableSmokeEffect()
		{
			if (_smokeEffect != null)
			{
				_smokeEffect.gameObject.SetActive(false);
			}
		}

		void LoadBlowUpEffect()
		{
			_blowUpEffect = GameObject.Instantiate(Singleton<ServiceSkills>.Instance.GetSkillPrefabObject(SkillType.ToString()));
			_blowUpEffect.transform.SetParent(FishController.fishView);
			// SetParent keeps the world transform by default, so the local position and scale are
			// reset to sit exactly on the fish view.
			_blowUpEffect.transform.localPosition = Vector3.zero;
			_blowUpEffect.transform.localScale = Vector3.one;

            // Passing true also searches inactive children, so the animator is found even if the
            // prefab's smoke starts disabled.
            _smokeEffect = _blowUpEffect.GetComponentInChildren<Animator>(true);
		}
	}
}
