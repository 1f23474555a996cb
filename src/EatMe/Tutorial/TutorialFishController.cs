/*
 * Simulates one tutorial fish: its position, heading, size and eating effects. Update runs three
 * steps each frame. Position moves along the direction the view faces, clamped to a ±100 square.
 * The view turns toward rotateDirection. Scale is recomputed from FoodCount. Target position and
 * rotateDirection are set through SetFishData and UpdateTargetPosition. FoodCount changes through
 * the Eat methods, which also pick the animation. Eating and regrouping stay disabled until
 * AllowEat, or a delayed AllowRegroup task, turns them on. OnRemoveFish raises OnRemoveEvent for
 * listeners that track this fish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EatMe.Character;
using EatMe.Config;
using EatMe.Scripts.Util;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using Calleza.Packets;
using UnityEngine;

namespace EatMe.Tutorial
{
	public class TutorialFishController : MonoBehaviour
	{
		/// <summary>
		/// Set to GetInstanceID in Awake. Owner IDs, dictionary keys and the Compare tie-break use
		/// it.
		/// </summary>
		[HideInInspector]
		public int EaterId;

		[HideInInspector]
		public int OwnerId;

		private float speed = 18f;

		private float turnSpeed = 5000f;

		[HideInInspector]
		public int FoodCount;

		[HideInInspector]
		public float speedMultiplier = 1f;

		public const float MIN_SCALE_OF_FISH = 1.5f;

		public const float MAX_SCALE_OF_FISH = 6f;

		public const float SCALE_PER_FOOD_COUNT = 0.01f;

		private float worldSize = 100f;

		public FishType fishType;

		public Transform artObject;

		public Transform fishView;

		[HideInInspector]
		public List<TextMesh> fishName;

		[HideInInspector]
		public TrailRenderer tail;

		[HideInInspector]
		public particleSize bubbleParticleSize;

		[HideInInspector]
		public Animator animator;

		[HideInInspector]
		public ControllerLayer layer;

		[HideInInspector]
		public Vector3 TargetPosition;

		private bool isDamageEffectActive;

		private List<Renderer> renderers;

		private Vector3 rotateDirection;

		[HideInInspector]
		public bool isSplitting;

		private SingleTask allowTask;

		public CharacterAnimationController[] AnimationControllers;
		public event Action OnEatPooEvent;
		public event Action<int> OnRegroupEvent;

		public event Action<TutorialFishController> OnRemoveEvent;

		public bool isMoving
		{
			get
			{
				// Uses a threshold of 1, looser than the 0.1 that UpdatePosition uses to decide
				// whether to keep swimming.
				return moveDistance > 1f;
			}
		}

		public bool IsPlayerFish
		{
			get
			{
				// SetFishData gives a fish with no owner its own EaterId, so such a fish is the
				// player's only if PlayerId matches that ID.
				return OwnerId == MonoSingleton<TutorialWorldService>.Instance.PlayerId;
			}
		}

		private float moveDistance
		{
			get
			{
				return Vector3.Distance(TargetPosition, base.transform.position);
			}
		}

		private Vector3 moveDirection
		{
			get
			{
				return Vector3.Normalize(TargetPosition - base.transform.position);
			}
		}

		/// <summary>
		/// Movement follows this facing vector rather than the direct line to the target, so the
		/// fish curves as fishView turns.
		/// </summary>
		public Vector3 faceDirection
		{
			get
			{
				float radians = (float)Math.PI / 180f * fishView.localEulerAngles.z;
				return new Vector3(Mathf.Cos(radians), Mathf.Sin(radians));
			}
		}

		private float moveSpeed
		{
			get
			{
				// Food lowers speed but only by up to 9. For example, 200 food gives 18 − 2 = 16,
				// and 900 or more gives 9. A splitting fish moves at 36 regardless of food. The
				// result is then scaled by speedMultiplier.
				return ((!isSplitting) ? (speed - Mathf.Min(9f, FoodCount * SCALE_PER_FOOD_COUNT)) : (speed * 2f)) * speedMultiplier;
			}
		}

		public bool allowEat { get; private set; }
		public bool allowRegroup { get; private set; }

		public CharacterAnimationController animationController
		{
			get
			{
				return AnimationControllers[0];
			}
		}

		private void Awake()
		{
			EaterId = GetInstanceID();
			animator = GetComponentInChildren<Animator>();
			fishName = GetComponentsInChildren<TextMesh>().ToList();
			tail = GetComponentInChildren<TrailRenderer>();
			bubbleParticleSize = GetComponentInChildren<particleSize>();
			renderers = GetComponentsInChildren<Renderer>().ToList();
			layer = GetComponent<ControllerLayer>();
		}

		private void Update()
		{
			UpdatePosition();
			UpdateRotation();
			UpdateScale();
		}

		public void SetFishData(EaterData data)
		{
			fishType = (FishType)data.FishId;
			// An owner of 0 means the fish owns itself, so its OwnerId becomes its own EaterId.
			OwnerId = ((data.OwnerId == 0L) ? EaterId : ((int)data.OwnerId));
			FoodCount = data.FoodCount;
			allowEat = false;
			allowRegroup = false;
			// A null start position places the fish at the origin, with z also 0. Otherwise x and
			// y are clamped to ±worldSize and the current z is kept.
			base.transform.position = ((data.StartPosition == null) ? Vector3.zero : new Vector3(Mathf.Clamp(data.StartPosition.X, 0f - worldSize, worldSize), Mathf.Clamp(data.StartPosition.Y, 0f - worldSize, worldSize), base.transform.position.z));
			TargetPosition = ((data.EndPosition == null) ? Vector3.zero : new Vector3(Mathf.Clamp(data.EndPosition.X, 0f - worldSize, worldSize), Mathf.Clamp(data.EndPosition.Y, 0f - worldSize, worldSize), base.transform.position.z));
			base.name = string.Format("Fish_{0}", EaterId);
			renderers.ForEach(delegate(Renderer sprite)
			{
				sprite.material.color = Color.white;
			});
			animationController.Initialize(true, data.skinId);
			// Points the view straight at the target on spawn. rotateDirection stays unset here,
			// so UpdateRotation does nothing until UpdateTargetPosition sets it.
			float z = Mathf.Atan2(moveDirection.y, moveDirection.x) * 57.29578f;
			fishView.transform.localEulerAngles = Vector3.forward * z;
			UpdateFishViewFlip();
			// The flags were just cleared above, so this schedules the task that turns eating and
			// regrouping back on.
			DelayAllowRegroup();
		}

		public void SetFishName(string name)
		{
			fishName.ForEach(delegate(TextMesh t)
			{
				t.text = name;
			});
		}

		public void UpdateDirection(Vector3 dir, bool stopMovement)
		{
			// Only a stop request has an effect: setting the target to the current position makes
			// moveDistance 0, so the fish stops.
			if (!isSplitting && stopMovement)
			{
				UpdateTargetPosition(base.transform.position);
			}
		}

		public void UpdateTargetPosition(Vector3 targetPos)
		{
			if (!isSplitting)
			{
				// The turn direction is taken from the unclamped target. The stored target is then
				// clamped to ±worldSize, with NaN coordinates replaced by 0.
				rotateDirection = Vector3.Normalize(targetPos - base.transform.position);
				targetPos.z = base.transform.position.z;
				targetPos.x = (float.IsNaN(targetPos.x) ? 0f : Mathf.Clamp(targetPos.x, 0f - worldSize, worldSize));
				targetPos.y = (float.IsNaN(targetPos.y) ? 0f : Mathf.Clamp(targetPos.y, 0f - worldSize, worldSize));
				TargetPosition = targetPos;
			}
			else
			{
				// While splitting, the target stays fixed and the fish keeps turning toward it.
				rotateDirection = moveDirection;
			}
		}

		public void EatPoo()
		{
			PlayEatingAnimation(FoodType.Poop);
			// Poo removes 50 food, but never below zero. For example, 30 food becomes 0.
			FoodCount = Mathf.Max(0, FoodCount - 50);
			if (OnEatPooEvent != null)
			{
				OnEatPooEvent();
			}
		}

		public void EatFood()
		{
			PlayEatingAnimation(FoodType.Algea);
			// Only the player's fish grows from food. Computer fish gain nothing.
			FoodCount += ((!IsPlayerFish) ? 0 : 3);
		}

		public void EatFish(TutorialFishController fish)
		{
			if (fish.OwnerId == OwnerId)
			{
				PlayEatingAnimation(FoodType.Myself);
				if (OnRegroupEvent != null)
				{
					// Eating a fish with the same owner counts as a merge. The event receives the
					// spawner's current count of that owner's fish.
					OnRegroupEvent(MonoSingleton<TutorialFishSpawner>.Instance.GetFishsByOwnerId(OwnerId).Count);
				}
			}
			else
			{
				PlayEatingAnimation(FoodType.Fish);
			}
			FoodCount += fish.FoodCount;
		}

		private void UpdatePosition()
		{
			if (moveDistance > 0.1f)
			{
				Vector3 step = faceDirection * moveSpeed * Time.deltaTime;
				// If the next step would overshoot, the fish moves the remaining distance instead,
				// still along its facing. It snaps to the target once within 0.1.
				base.transform.position += ((!(step.magnitude < moveDistance)) ? (faceDirection * moveDistance) : step);
				animationController.PlaySwimmingAnimation();
			}
			else
			{
				base.transform.position = TargetPosition;
				// Reaching the target ends a split, so normal speed and retargeting resume.
				isSplitting = false;
			}
			Vector3 position = base.transform.position;
			position.z = position.z;
			// Clamping after every move keeps the fish inside the ±worldSize square and replaces
			// NaN with 0.
			position.x = (float.IsNaN(position.x) ? 0f : Mathf.Clamp(position.x, 0f - worldSize, worldSize));
			position.y = (float.IsNaN(position.y) ? 0f : Mathf.Clamp(position.y, 0f - worldSize, worldSize));
			base.transform.position = position;
		}

		private void UpdateFishViewFlip()
		{
			// With a z-only rotation, the magnitude equals the z angle in [0, 360). Between 90 and
			// 270 degrees the art is mirrored vertically so the fish doesn't appear upside down.
			if (Mathf.Abs(fishView.eulerAngles.magnitude) > 90f && Mathf.Abs(fishView.eulerAngles.magnitude) < 270f)
			{
				artObject.localScale = new Vector3(1f, -1f, 1f);
			}
			else
			{
				artObject.localScale = new Vector3(1f, 1f, 1f);
			}
		}

		private void UpdateRotation()
		{
			if (moveDistance > 0.1f && rotateDirection != Vector3.zero && moveDistance > 0.1f)
			{
				float z = Mathf.Atan2(rotateDirection.y, rotateDirection.x) * 57.29578f;
				// The maximum degrees turned per frame is the configured turn factor × 5000 ×
				// fixedDeltaTime.
				fishView.rotation = Quaternion.RotateTowards(fishView.rotation, Quaternion.Euler(0f, 0f, z), MonoSingleton<ConfigService>.Instance.GetConfigFloat(ConfigNames.FISH_TURN_ANGLE_PER) * turnSpeed * Time.fixedDeltaTime);
				UpdateFishViewFlip();
			}
		}

		private void UpdateScale()
		{
			// For example, 100 food gives 1.5 + 1.0 = 2.5. Only the player's fish is capped at 6,
			// which it reaches at 450 food. Computer fish are uncapped.
			float scale = MIN_SCALE_OF_FISH + FoodCount * SCALE_PER_FOOD_COUNT;
			if (IsPlayerFish)
			{
				scale = Mathf.Min(MAX_SCALE_OF_FISH, scale);
			}
			base.transform.localScale = Vector3.one * scale;
			if (tail != null)
			{
				// The trail scales with body size. For example, scale 2 gives width 5 and a trail
				// time of 0.6.
				tail.startWidth = scale * 2.5f;
				tail.time = 0.3f * scale;
			}
			bubbleParticleSize.SetParticleSize(scale * 0.5f);
		}

		private void ShowDamageFlashEffect()
		{
			if (!isDamageEffectActive)
			{
				// The guard prevents overlapping flashes while one is already running.
				StartCoroutine(FlashingEffect());
			}
		}

		private IEnumerator FlashingEffect()
		{
			isDamageEffectActive = true;
			int count = 0;
			// Three red/white cycles of 0.25 seconds each, 1.5 seconds in total. Clearing
			// isDamageEffectActive ends the loop early, and the colours are reset to white
			// afterwards.
			while (count < 3 && isDamageEffectActive)
			{
				renderers.ForEach(delegate(Renderer sprite)
				{
					sprite.material.color = Color.red;
				});
				yield return new WaitForSeconds(0.25f);
				renderers.ForEach(delegate(Renderer sprite)
				{
					sprite.material.color = Color.white;
				});
				yield return new WaitForSeconds(0.25f);
				count++;
			}
			renderers.ForEach(delegate(Renderer sprite)
			{
				sprite.material.color = Color.white;
			});
			isDamageEffectActive = false;
		}

		private void PlayEatingAnimation(FoodType type)
		{
			switch (type)
			{
			case FoodType.Algea:
				animationController.PlaySmallEatAnimation();
				break;
			case FoodType.Fish:
			case FoodType.Coin:
				animationController.PlayEatAnimation();
				break;
			case FoodType.Poop:
				animationController.PlayDamageFlashEffect();
				break;
			case FoodType.Myself:
				animationController.PlayMergeAnimation();
				break;
			case FoodType.None:
				break;
			default:
				break;
			}
		}

		public void UpdateLayer(int baseLayer)
		{
			// Renderers are updated only when the layer actually changes.
			if (layer != null && layer.CurrentLayer != baseLayer)
			{
				layer.UpdateRenderers(baseLayer);
			}
		}

		public void OnRemoveFish()
		{
			// The effect coroutine is started before listeners run, so it begins even if a
			// listener removes this fish's components.
			StartCoroutine(StartPlayerEatenEffect());
			if (this.OnRemoveEvent != null)
			{
				this.OnRemoveEvent(this);
			}
		}

		private IEnumerator StartPlayerEatenEffect(bool playAnimation = true)
		{
			if (playAnimation)
			{
				yield return null;
			}
		}

		public int Compare(TutorialFishController next)
		{
			int byFood = FoodCount.CompareTo(next.FoodCount);
			// Orders fish by food count first, then by EaterId. Equal counts therefore still get a
			// stable, distinct order.
			return (byFood == 0) ? EaterId.CompareTo(next.EaterId) : byFood;
		}

		private void AllowRegroup()
		{
			allowEat = true;
			allowRegroup = true;
			// Clearing the task reference lets DelayAllowRegroup schedule again. Because
			// allowRegroup is now true, though, it won't until SetFishData resets it.
			allowTask = null;
		}

		public void AllowEat()
		{
			allowEat = true;
		}

		public void DelayAllowRegroup()
		{
			// Schedules at most one pending task, with a delay argument of 3000 for the player's
			// fish and 1000 for others.
			if (allowTask == null && !allowRegroup)
			{
				allowTask = MonoSingleton<UnityTaskManager>.Instance.AddTask(AllowRegroup, IsPlayerFish ? 3000 : 1000);
			}
		}
	}
}
