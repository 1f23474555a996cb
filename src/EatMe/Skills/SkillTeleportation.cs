/*
 * Plays teleport visuals on a fish for the caster and for other players. An effect object is
 * created once beside the fish view, under the same parent, and its animator plays a forward or a
 * back clip. Going forward schedules an "End" trigger 500 ms before the fish's skill charging time
 * runs out. Going back schedules the effect to hide 1250 ms later, cancelling whatever task was
 * pending. A separate tween drives a flash amount on the fish's renderers frame by frame.
 */
using UnityEngine;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using EatMe.Scripts.Util;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Skills
{
	public class SkillTeleportation : BaseSkill
	{
		public override SkillType SkillType {get{return SkillType.TELEPORTATION;}}

		GameObject _teleportationEffect;
		Animator _teleportationAnimator;
		
		/// <summary>
		/// State of the flash tween: TweenFlashAmount sets it and TweenAmountUpdate advances it
		/// each frame.
		/// </summary>
		float tweenDuration;
		float tweenTimer;
		float tweenAmount;
		float tweenFrom;
		float tweenTo;
		RepeatableTask tweenTask;
		SingleTask switchOnOffTask;

		protected override void PlaySkillEffectActivatedByMyFish ()
		{
			base.PlaySkillEffectActivatedByMyFish ();
			PlayTeleportationEffect(true);
		}

		protected override void RemoveSkillEffectActivatedByMyfish ()
		{
			base.RemoveSkillEffectActivatedByMyfish ();
			PlayTeleportationEffect(false);
		}

		protected override void PlaySkillEffectActivatedByOtherFish ()
		{
			base.PlaySkillEffectActivatedByOtherFish ();
			PlayTeleportationEffect(true);
		}

		protected override void RemoveSkillEffectActivatedByOtherFish ()
		{
			base.RemoveSkillEffectActivatedByOtherFish ();
			PlayTeleportationEffect(false);
		}

		void PlayTeleportationEffect (bool _status)
		{
			Debug.Log("#skill teleportation:" + _status);
			if (_teleportationEffect == null)
				LoadTeleportationEffect ();
			if (_teleportationEffect != null)
			{
				// The object is turned on in both directions so the back clip can play; hiding is
				// left to the delayed task.
				_teleportationEffect.SetActive (true);
				_teleportationAnimator.Play(_status ? "SkillTeleportation" : "SkillTeleportationBack");
			}

			if (!_status)
			{
				// Cancelling first means a pending End trigger or an earlier hide cannot fire
				// after this hide is scheduled.
				if (switchOnOffTask != null)
					switchOnOffTask.Cancel ();
				switchOnOffTask = MonoSingleton<UnityTaskManager>.Instance.AddTask (DisableTeleportationEffect, 1250);
			}
			else
			{
				// For a charging time of 3 seconds the delay is 3 × 1000 − 500 = 2500 ms.
				switchOnOffTask = MonoSingleton<UnityTaskManager>.Instance.AddTask (() =>
					{
						_teleportationAnimator.SetTrigger("End");
					} , (long)(Singleton<ServiceSkills>.Instance.GetSkillCharingTimeInSec(FishController.FishEvolutionUniqueId)*1000) - 500);
			}
		}


		void TweenFlashAmount(float target, float duration)
		{
			// Starting a new tween stops the old one and begins from the current amount, so the
			// flash does not jump.
			if (tweenTask != null)
				tweenTask.Cancel ();
			tweenFrom = tweenAmount;
			tweenTo = target;
			tweenDuration = duration;
			tweenTimer = 0;
			tweenTask = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask (TweenAmountUpdate, 0, false);
		}
		bool TweenAmountUpdate ()
		{
			tweenTimer += Time.deltaTime;
			// Lerp clamps its factor to 0..1: from 0 to 1 over 0.5 s, at 0.25 s the amount is 0.5,
			// and overshoot stays at 1.
			tweenAmount = Mathf.Lerp(tweenFrom, tweenTo, tweenTimer/tweenDuration);
			FishController.UpdateRenderersFlashAmount (tweenAmount);
			// Returning false ends the repeating task once the elapsed time reaches the duration.
			return tweenTimer < tweenDuration;
		}

		void DisableTeleportationEffect()
		{
			_teleportationEffect.SetActive (false);
		}

		void LoadTeleportationEffect()
		{
			var skillPrefab = Singleton<ServiceSkills>.Instance.GetSkillPrefabObject (SkillType.ToString ());
			_teleportationEffect = MonoBehaviour.Instantiate (skillPrefab) as GameObject;
			// Placed under the fish view's parent rather than the fish view itself, with local
			// values from the prefab kept.
			_teleportationEffect.transform.SetParent (this.FishController.fishView.transform.parent, false);
			_teleportationEffect.transform.SetAsLastSibling ();
			_teleportationAnimator = _teleportationEffect.GetComponentInChildren<Animator>();
			// Every Renderer type is collected here, inactive children included, not only sprite
			// renderers.
			FishController.AddSpriteRenderers (_teleportationEffect.GetComponentsInChildren<Renderer> (true));
		}


	}
}
