/*
 * Shows a fish bowl or tank as a Spine skeleton graphic and plays its spawn, idle, pop and despawn
 * animations. The skeleton prefab is created as a child only once, when GetFishBowl first runs
 * from Awake. After that, UpdateImage picks a skin from the rarity and starts Idle. Spawn, Pop and
 * Despawn each start one animation, and OnAnimationComplete chains the next one. Callers learn
 * that a spawn or despawn has finished only through the two completion events.
 */
using System;
using UnityEngine;
using Spine;
using Spine.Unity;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.FishBowl;
using EatMe.Util;
using Debug = UnityEngine.Debug;


namespace EatMe.FishBowl
{
	public class FishBowlImageView : MonoBehaviour, IFishBowlView
	{
		/// <summary>
		/// Member names are passed to Spine as skin names through ToString, so they must match the
		/// skin names in the skeleton data exactly.
		/// </summary>
		private enum FishBowlSkin
		{
			Epic_Bowl,
			Rare_Bowl,
			Uncommon_Bowl,
			Common_Bowl,

			Giant_Tank,
			Magical_Tank,
			Super_Magical_Tank,
			MAX
		}

		/// <summary>
		/// These names are also passed to Spine by name through ToString.
		/// </summary>
		private enum FishBowlAnimation
		{
			Idle,
			Spawn,
			Open_Idle,
			Pop_Bowl,
			Despawn,
			MAX
		}

		private SkeletonGraphic spineGraphic;
		private FishBowlAnimation currentAnimation;
		private FishBowlSkin currentSkin;
		private FishBowlRarity rarity;
		private bool spawanForReward;
		private bool Inited;

		public event Action OnSpwanCompletedEvent;
		public event Action OnDespawnCompletedEvent;

		private void Awake()
		{
			// At Awake the rarity field still holds its default value, so the prefab is chosen for
			// that value. Later UpdateImage calls do not replace it, because spineGraphic is
			// already set by then.
			GetFishBowl(rarity);
		}

		private FishBowlSkin GetSkin(FishBowlRarity rarity)
		{
			switch(rarity)
			{
				// bowl
				case FishBowlRarity.COMMON:
				case FishBowlRarity.TUTORIAL:
				case FishBowlRarity.DAILY:
				case FishBowlRarity.DAILY_TASK:
					return FishBowlSkin.Common_Bowl;
				case FishBowlRarity.UNCOMMON:
					return FishBowlSkin.Uncommon_Bowl;
				case FishBowlRarity.RARE:
					return FishBowlSkin.Rare_Bowl;
				case FishBowlRarity.EPIC:
					return FishBowlSkin.Epic_Bowl;

				// tank
				case FishBowlRarity.GIANT_TANK:
					return FishBowlSkin.Giant_Tank;
				case FishBowlRarity.MAGICAL_TANK:
					return FishBowlSkin.Magical_Tank;
				case FishBowlRarity.SUPER_MAGICAL_TANK:
					return FishBowlSkin.Super_Magical_Tank;
			}

			Debug.LogFormat("== TODO | {0} not supported. Returned Epic_Bowl instead", rarity);
			return FishBowlSkin.Epic_Bowl;
		}

		private void ChangeSkin(FishBowlSkin skinName)
		{
			// Inited forces the first call through. currentSkin starts at Epic_Bowl, the enum's
			// first member, so without it a first request for Epic_Bowl would be skipped and the
			// graphic never initialized.
			if(currentSkin != skinName || !Inited)
			{
				Inited = true;
				currentSkin = skinName;
				spineGraphic.initialSkinName = currentSkin.ToString();
				spineGraphic.Initialize(overwrite: true);
			}
		}

		private void ChangeAnimation(FishBowlAnimation animationName)
		{
			if(currentAnimation != animationName)
			{
				currentAnimation = animationName;
				// Only Idle and Open_Idle loop. Each call gets a new track entry, so the Complete
				// handler is attached once for each animation started.
				TrackEntry trackEntry = spineGraphic.AnimationState.SetAnimation(0, animationName.ToString(), animationName == FishBowlAnimation.Idle || animationName == FishBowlAnimation.Open_Idle);
				trackEntry.Complete += OnAnimationComplete;
			}
		}

		private void OnAnimationComplete(Spine.AnimationState state, int trackIndex, int loopCount)
		{
			switch(currentAnimation)
			{
				case FishBowlAnimation.Despawn:
					if(OnDespawnCompletedEvent != null)
						OnDespawnCompletedEvent();
					break;
				case FishBowlAnimation.Pop_Bowl:
					ChangeAnimation(FishBowlAnimation.Open_Idle);
					break;
				case FishBowlAnimation.Spawn:
					// A reward spawn settles on Open_Idle and any other spawn on Idle. The spawn
					// event fires after that next animation has been started.
					ChangeAnimation(spawanForReward ? FishBowlAnimation.Open_Idle : FishBowlAnimation.Idle);
					if(OnSpwanCompletedEvent != null)
					{
						OnSpwanCompletedEvent();
					}
					break;
			}
		}

		private void GetFishBowl(FishBowlRarity type)
		{
			rarity = type;
			if(spineGraphic == null)
			{
				spineGraphic = GameObjectUtil.InstantiatePrefabInChildren(
					gameObject,
					Singleton<ResourcesService>.Instance.GetFishBowlPrefab(type)
				).GetComponent<SkeletonGraphic>();
			}
		}

		public void UpdateImage(FishBowlRarity type)
		{
			GetFishBowl(type);
			ChangeSkin(GetSkin(type));
			ChangeAnimation(FishBowlAnimation.Idle);
		}

		public void Spawn(bool isReward = true)
		{
			spawanForReward = isReward;
			ChangeAnimation(FishBowlAnimation.Spawn);
		}

		public void Pop()
		{
			ChangeAnimation(FishBowlAnimation.Pop_Bowl);
		}

		public void Despawn()
		{
			ChangeAnimation(FishBowlAnimation.Despawn);
		}
	}
}
