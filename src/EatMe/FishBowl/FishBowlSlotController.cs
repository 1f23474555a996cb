/*
 * Binds one fish bowl model to its slot view and keeps the two in step. The constructor subscribes
 * to the model's update and timer events and to the view's click and animation events. Model
 * changes redraw the view: unlocked bowls get the unlocked look, and other states go through a
 * switch that the per-second timer also calls. Taps either request opening or show the popup, and
 * the controller tells the lobby tutorial which step to show for a tutorial-rarity bowl.
 */
using System;
using EatMe.Tutorial;
using Calleza.Enums;
using BranoVex.Util;

namespace EatMe.FishBowl
{
    public class FishBowlSlotController : IGetLobbyTutorialAction
    {
        private readonly FishBowl fishBowl;
        private readonly IFishBowlSlotView slotView;

        internal FishBowlSlotController(FishBowl fishBowl, IFishBowlSlotView slotView)
        {
            this.fishBowl = fishBowl;
            this.slotView = slotView;

            // Subscribing here means both fishBowl and slotView must be non-null, or the +=
            // throws.
            RegisterCallbacks();
        }

        public event Action OnAnimationCompletedEvent;

		/// <summary>
		/// The EMPTY check comes first, so Template is never read for an empty slot.
		/// </summary>
		public bool HasTutorialFishBowlInSlot
		{
			get { return fishBowl.State != FishBowlSlotState.EMPTY && fishBowl.Template.rarity == FishBowlRarity.TUTORIAL; }
		}

        private void RegisterCallbacks()
        {
            fishBowl.OnUpdated += OnFishBowlUpdated;
            fishBowl.OnTimeLeftSecUpdate += OnTimeLeftSecUpdate;
            slotView.OnClicked += OnClickedFishBowlHandler;
            slotView.OnAnimationCompleted += OnSlotAnimationCompleted;
        }

        /// <summary>
        /// Each tick updates the counter, then redraws by state, so the force-open cost shown while
        /// UNLOCKING is recomputed every second.
        /// </summary>
        private void OnTimeLeftSecUpdate(int timeInSec)
        {
            slotView.UpdateUnlockTimeLeftCounter(timeInSec);
            UpdateFishBowlByState();
        }

        private void OnClickedFishBowlHandler()
        {
            Debug.LogFormat("Tapped Fish Bowl Slot {0} with state {1}", fishBowl.SlotId, fishBowl.State);
            // Unlocked is checked before State, so an unlocked bowl requests opening whatever its
            // State. Locked and unlocking bowls show the popup, and an EMPTY slot does nothing.
            if (fishBowl.Unlocked)
            {
                FishBowlService.Instance.RequestOpenFishBowl(fishBowl.SlotId);
            }
            else if (fishBowl.State == FishBowlSlotState.LOCKED)
            {
                    PopupController<FishBowlPopupController>.Instance.ShowFishBowlPopup(fishBowl);
            }
            else if (fishBowl.State == FishBowlSlotState.UNLOCKING)
            {
                PopupController<FishBowlPopupController>.Instance.ShowFishBowlPopup(fishBowl);
            }
        }

        private void OnFishBowlUpdated()
        {
            if (fishBowl.Unlocked)
            {
                slotView.UpdateToUnlocked(fishBowl.Template);
            }
            else
            {
                UpdateFishBowlByState();
            }
        }

        /// <summary>
        /// Only EMPTY, LOCKED and UNLOCKING change the view; any other state leaves it as it is.
        /// </summary>
        private void UpdateFishBowlByState()
        {
            switch (fishBowl.State)
            {
                case FishBowlSlotState.EMPTY:
                    slotView.UpdateToEmpty();
                    break;
                case FishBowlSlotState.LOCKED:
                    if (fishBowl.IsNewFishBowl)
                    {
                        //Fishbowl animation for newly acquired and locked fish bowls
                        slotView.UpdateToLockedWithAnimation(fishBowl.Template);
                    }
                    else
                    {
                        slotView.UpdateToLocked(fishBowl.Template);
                    }
                    break;
                case FishBowlSlotState.UNLOCKING:
                    slotView.UpdateToUnlocking(fishBowl.Template, fishBowl.TimeLeftUntilUnlockSec, FishBowlService.Instance.GetCostToForceOpen(fishBowl));
                    break;
            }
            
        }

        private void OnSlotAnimationCompleted()
        {
            // The null check avoids throwing when no one has subscribed.
            if (OnAnimationCompletedEvent != null)
            {
                OnAnimationCompletedEvent();
            }
        }

        /// <summary>
        /// The state argument is not read; the result depends only on the model, the view, the
        /// service and the popup. It returns null while the view plays its flying animation, while
        /// the popup is visible, or for a bowl that is not a LOCKED or UNLOCKING tutorial bowl.
        /// </summary>
        public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
        {
            // This unbraced if governs the whole if/else-if chain below it.
            if(!slotView.IsPlayFlyingAnimation)
            if (fishBowl.State == FishBowlSlotState.LOCKED && fishBowl.Template.rarity == FishBowlRarity.TUTORIAL)
            {
                // Example: a LOCKED tutorial bowl while too many unlocks are in progress yields
                // the TAP_FORCE_OPEN step instead of TAP_FISH_BOWL_SLOT.
                if (!FishBowlService.Instance.TooManyUnlocksInProgress())
                {
                    if(!PopupController<FishBowlPopupController>.Instance.isVisible)
                    return slotView.GetLobbyTutorialAction(LobbyTutorialState.TAP_FISH_BOWL_SLOT);
                }
                else
                {
				if(!PopupController<FishBowlPopupController>.Instance.isVisible)
					return slotView.GetLobbyTutorialAction(LobbyTutorialState.TAP_FORCE_OPEN);
                }
            }
            else if (fishBowl.State == FishBowlSlotState.UNLOCKING && fishBowl.Template.rarity == FishBowlRarity.TUTORIAL)
            {
                // An UNLOCKING tutorial bowl that already reports Unlocked asks for a tap to open;
                // otherwise it asks for a force open.
                if(!PopupController<FishBowlPopupController>.Instance.isVisible)
				return slotView.GetLobbyTutorialAction(fishBowl.Unlocked ? LobbyTutorialState.TAP_BOWL_TO_OPEN : LobbyTutorialState.TAP_FORCE_OPEN);
            }

            return null;
        }
    }
}
