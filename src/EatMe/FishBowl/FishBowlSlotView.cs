/*
 * Shows one fish bowl slot in one of four states: empty, locked, opening or unlocked. Callers push
 * a template through the UpdateTo methods, which store it, switch panels and backgrounds through
 * SetState, and refresh the timer text, force-open cost and bowl image. Slot button clicks and the
 * end of the bowl's spawn animation are passed on as the OnClicked and OnAnimationCompleted
 * events. UpdateToLockedWithAnimation arms a fly-in animation, and PlayFlyAnimation starts it,
 * waiting for loading to finish if a load is running.
 */
using EatMe.Character;
using EatMe.Tutorial;
using EatMe.UI;
using EatMe.UI.Bubble;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Audio;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using SmartLocalization;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = BranoVex.Util.Debug;

namespace EatMe.FishBowl
{
	public class FishBowlSlotView : MonoBehaviour, IFishBowlSlotView, IGetLobbyTutorialAction
	{
		public event Action OnClicked;
		public event Action OnAnimationCompleted;
		public event Action OnEnableEvent;

		[SerializeField] public BubbleMsgViewData BubbleDefaultData;

		[SerializeField] public FishBowlImageView currentFishBowl;
		[SerializeField] public Transform FishBowlLockedPosition;
		[SerializeField] public Transform FishBowlUnlockPosition;
		[SerializeField] public GameObject FishBowlPlaceholder;

		[SerializeField] public Image BlueBackground;
		[SerializeField] public Image GreenBackground;

		[SerializeField] public AnimatedClockView clockView;

		[SerializeField] public Button slotButton;

		protected FishBowlState state;

		//  Slot view for various states
		[SerializeField] public GameObject locked;
		[SerializeField] public GameObject opening;
		[SerializeField] public GameObject unlocked;

		//  Lock View
		[SerializeField] public TextMeshProUGUI lockedTimeText;
		[SerializeField] public Text lockedText;

		//  Open View
		[SerializeField] public Text openNowText;
		[SerializeField] public TextMeshProUGUI openWithDiamondText;
		[SerializeField] public Text openText;

		//  Empty slot
		[SerializeField] public Text slotEmptyText;

		[SerializeField] public Transform BubblePointingPosition;

		/// <summary>
		/// Set by UpdateToLockedWithAnimation and cleared when the bowl's spawn completes.
		/// PlayFlyAnimation does nothing while it is false.
		/// </summary>
		public bool IsPlayFlyingAnimation { get; private set; }

		protected FishBowlTemplate fishBowlTemplate;

		protected iTween rotateTo;

		protected float tickerRotationZ;
		protected float tickerTargetRotationZ;

		#region UNITY_FUNCTIONS

		void Awake()
		{
			// Both subscriptions are made once, in Awake, so slotButton and currentFishBowl must
			// already be assigned in the inspector.
			slotButton.onClick.AddListener(OnSlotClicked);
			currentFishBowl.OnSpwanCompletedEvent += OnAnimationFinished;
		}

		#endregion

		public void PlayFlyAnimation()
		{
			if (IsPlayFlyingAnimation)
			{
				if (Singleton<LoadingController>.Instance.isLoading)
				{
					Debug.LogFormat("FishBowlSlot WaitForLoading");
					// Defers the animation. The handler unsubscribes itself, so it runs once for
					// this subscription.
					Singleton<LoadingController>.Instance.OnLoadingFinishedEvent += StartFishBowlFlyingAnimationAfterLoadingCompleted;
				}
				else
				{
					StartFishBowlFlyingAnimation();
				}
			}
		}

		void StartFishBowlFlyingAnimationAfterLoadingCompleted()
		{
			Debug.LogFormat("FishBowlSlot StartFishBowlFlyingAnimationAfterLoadingCompleted");
			// Removing the handler first keeps later loading completions from replaying the
			// animation.
			Singleton<LoadingController>.Instance.OnLoadingFinishedEvent -= StartFishBowlFlyingAnimationAfterLoadingCompleted;

			StartFishBowlFlyingAnimation();
		}

		void StartFishBowlFlyingAnimation()
		{
			Debug.LogFormat("FishBowlSlot StartFishBowlFlyingAnimation");
			if (currentFishBowl != null)
			{
				// When the spawn completes, OnAnimationFinished runs through the subscription made
				// in Awake.
				currentFishBowl.Spawn();

				AudioService.Instance.PlaySound(Sound.UnlockFishBowl_1);
			}
		}

		public void UpdateToUnlocked(FishBowlTemplate template)
		{
			fishBowlTemplate = template;

			SetState(FishBowlState.UNLOCKED);
			SetFishBowl(template.rarity);
		}

		public void UpdateToEmpty()
		{
			fishBowlTemplate = null;

			SetState(FishBowlState.EMPTY);
		}

		public void UpdateToLocked(FishBowlTemplate template)
		{
			fishBowlTemplate = template;
			SetState(FishBowlState.LOCKED);
			// A locked bowl shows its full unlock duration because no countdown has started.
			SetTime(template.totalUnlockTimeSec);
			SetFishBowl(template.rarity);
		}

		public void UpdateToLockedWithAnimation(FishBowlTemplate template)
		{
			UpdateToLocked(template);
			IsPlayFlyingAnimation = true;
		}

		public void UpdateToUnlocking(FishBowlTemplate template, int timeLeftUntilUnlockSec, int costToForceUnlock)
		{
			fishBowlTemplate = template;
			SetState(FishBowlState.OPENING);
			// The opening state reuses lockedTimeText, here holding the remaining time rather than
			// the full duration.
			SetTime(timeLeftUntilUnlockSec);
			SetDirectOpenCost(costToForceUnlock);
			SetFishBowl(template.rarity);
		}

		public void UpdateUnlockTimeLeftCounter(int timeLeftInSec)
		{
			// The text is refreshed only while the slot is active, but the clock view is updated
			// every time.
			if (gameObject.activeInHierarchy && gameObject.activeSelf)
			{
				SetTime(timeLeftInSec);
			}
			clockView.UpdateClockTimer(timeLeftInSec);
		}

		protected void SetFishBowl(FishBowlRarity rarity)
		{
			currentFishBowl.UpdateImage(rarity);
		}

		protected void SetState(FishBowlState state)
		{
			// EMPTY and LOCKED use the blue background, while OPENING and UNLOCKED use green. The
			// bowl placeholder is hidden only when the slot is empty.
			slotEmptyText.gameObject.SetActive(state == FishBowlState.EMPTY);
			BlueBackground.gameObject.SetActive(state == FishBowlState.EMPTY || state == FishBowlState.LOCKED);
			GreenBackground.gameObject.SetActive(state == FishBowlState.OPENING || state == FishBowlState.UNLOCKED);
			locked.SetActive(state == FishBowlState.LOCKED);
			opening.SetActive(state == FishBowlState.OPENING);
			unlocked.SetActive(state == FishBowlState.UNLOCKED);
			FishBowlPlaceholder.SetActive(state != FishBowlState.EMPTY);
			// Only LOCKED parents the bowl under the locked anchor. Passing false keeps its local
			// position, so it snaps relative to the new anchor.
			FishBowlPlaceholder.transform.SetParent(state == FishBowlState.LOCKED ? FishBowlLockedPosition : FishBowlUnlockPosition, false);
			// Points the button's tint target at whichever background is visible.
			switch (state)
			{
				case FishBowlState.EMPTY:
					slotButton.targetGraphic = BlueBackground;
					break;
				case FishBowlState.LOCKED:
					slotButton.targetGraphic = BlueBackground;
					break;
				case FishBowlState.OPENING:
					slotButton.targetGraphic = GreenBackground;
					break;
				case FishBowlState.UNLOCKED:
					slotButton.targetGraphic = GreenBackground;
					break;
			}
		}

		protected void SetTime(int time)
		{
			lockedTimeText.text = GetTimeString(time);
		}

		protected void SetDirectOpenCost(int cost)
		{
			// Appends an inline TextMeshPro sprite at index 1 of the text's sprite asset after the
			// cost.
			openWithDiamondText.text = String.Format("{0}<sprite=1>", cost);
		}

		/// <summary>
		/// Shows at most the two largest non-zero units. For example, 3725 gives 1h, 2 mins and 5
		/// s, which prints "1h 2mins" with the seconds dropped. 3605 prints "1h 5s", 125 prints
		/// "2mins 5s" and 0 prints "0s".
		/// </summary>
		protected string GetTimeString(float sec)
		{
			// formatted time string h m s

			int hour = Mathf.FloorToInt(sec / 60f / 60f);
			int mins = Mathf.FloorToInt((sec / 60f) % 60f);
			int second = Mathf.FloorToInt(sec % 60f);

			if (hour > 0)
			{
				if(mins > 0)
				{
					return string.Format("{0}h {1}mins", hour, mins);
				}
				else if(second > 0)
				{
					return string.Format("{0}h {1}s", hour, second);
				}
				else
				{
					return string.Format("{0}h", hour);
				}
			}
			else if (mins > 0)
			{
				if(second > 0)
				{
					return string.Format("{0}mins {1}s", mins, second);
				}
				else
				{
					return string.Format("{0}mins", mins);
				}
			}
			else
			{
				return string.Format("{0}s", second);
			}
		}

		protected void OnSlotClicked()
		{
			if (OnClicked != null)
				OnClicked();
		}

		protected void OnAnimationFinished()
		{
			// Cleared before the event is raised, so handlers already see the animation as
			// finished.
			IsPlayFlyingAnimation = false;
			if (OnAnimationCompleted != null)
				OnAnimationCompleted();
		}

		public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
		{
			// Builds a forced-click tutorial step aimed at this slot's button, using the slot's
			// transform and the default bubble data.
			return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_CLICK, BubbleDefaultData, state, slotButton, transform);
		}
	}
}
