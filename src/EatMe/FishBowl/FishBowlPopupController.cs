/*
 * Drives the fish bowl popup by turning view requests into service calls and keeping the view in
 * step with one fish bowl. While shown, the controller holds that bowl and listens to its timer
 * and update events, so the view's countdown and force-open price stay current. Hide is the point
 * where those listeners are removed and the bowl is released, so each show that subscribes is
 * paired with a hide. Tutorial bowls can also get a lobby tutorial step chosen from the bowl's
 * state.
 */
using BranoVex.Util;
using Calleza.Enums;

namespace EatMe.FishBowl
{
    public class FishBowlPopupController : PopupViewController<FishBowlPopupController, IFishBowlPopupView>
    {
        /// <summary>
        /// Held only between a subscribing show and the next Hide; null outside that window.
        /// </summary>
        private FishBowl fishBowl;
        private bool showingLobbyTutorialPopup = false;
        private Tutorial.LobbyTutorialActionController tutorialAction;

        public FishBowlPopupController() : base() { }

        protected override void Awake() {
            base.Awake();
            View.OnRequestForceOpen += OnRequestForceForceOpenFishBowl;
            View.OnRequestUnlock += OnRequestStartUnlockingFishBowl;
            View.OnRequestClose += Hide;
            View.OnReadyForLobbyTutorial += LobbyTutorial;

        }

        /// <summary>
        /// Subscribes only on the first show; later calls while the popup is open just refresh the
        /// view, so handlers are never added twice.
        /// </summary>
        public void ShowFishBowlPopup(FishBowl fishBowl) {
            if (!isPopupShown) {
                this.fishBowl = fishBowl;
                this.fishBowl.OnTimeLeftSecUpdate += OnFishBowlTimeLeftSecUpdate;
                this.fishBowl.OnUpdated += OnFishBowlUpdated;
            }

            base.Show();
            // The force-open price and whether the player can afford it are read on every refresh,
            // since the price can change as the unlock timer runs.
            int cost = FishBowlService.Instance.GetCostToForceOpen(fishBowl);
            View.SetupView(fishBowl.State,
                           fishBowl.Template,
                           FishBowlService.Instance.TooManyUnlocksInProgress(),
                           FishBowlService.Instance.DoubleUnlockActive,
                           cost,
                           GameData.PlayerGameDataService.Instance.EnoughPremiumCurrency(cost)
            );
            // An unlocking bowl gets its countdown pushed right away rather than waiting for the
            // next timer tick.
            if (fishBowl.State == FishBowlSlotState.UNLOCKING) {
                OnFishBowlTimeLeftSecUpdate(fishBowl.TimeLeftUntilUnlockSec);
            }
        }

        /// <summary>
        /// Recomputes the price on each tick, so a 'can afford' flag shown earlier can change while
        /// the popup stays open.
        /// </summary>
        private void OnFishBowlTimeLeftSecUpdate(int timeLeftToUnlockSec) {
            int cost = FishBowlService.Instance.GetCostToForceOpen(fishBowl);
            View.OnUpdateUnlockTimeLeftSec(timeLeftToUnlockSec, cost, GameData.PlayerGameDataService.Instance.EnoughPremiumCurrency(cost));
        }

        private void OnRequestForceForceOpenFishBowl() {
            int cost = FishBowlService.Instance.GetCostToForceOpen(fishBowl);
            if (GameData.PlayerGameDataService.Instance.EnoughPremiumCurrency(cost)) {
                // Both paths close this popup afterwards, whether the open was requested or the
                // currency popup was shown instead.
                BranoVex.Util.Singleton<FishBowlService>.Instance.RequestForceOpenFishBowl(fishBowl.SlotId, false);
            } else {
                PopupController<NotEnoughCurrencyPopupController>.Instance.ShowNotEnoughPopup(CurrencyType.DIAMOND, BranoVex.InAppPurchase.AcquireItemSource.NOT_ENOUGH_FISHBOWL_OPEN_NOW);
            }
            Hide();
        }

        private void OnRequestStartUnlockingFishBowl() {
            FishBowlService.Instance.OnRequestUnlock(fishBowl.SlotId);
        }

        /// <summary>
        /// Reuses ShowFishBowlPopup as a refresh; because the popup is already shown, it does not
        /// subscribe again.
        /// </summary>
        private void OnFishBowlUpdated() {
            if (fishBowl != null && fishBowl.State == FishBowlSlotState.UNLOCKING) {
                ShowFishBowlPopup(fishBowl);
            }
        }

        public override void Hide() {
            // Unsubscribing before clearing the field stops a bowl that outlives the popup from
            // calling back into a closed view.
            base.Hide();
            if (fishBowl != null) {
                fishBowl.OnTimeLeftSecUpdate -= OnFishBowlTimeLeftSecUpdate;
                fishBowl.OnUpdated -= OnFishBowlUpdated;
                fishBowl = null;
            }
        }

        /// <summary>
        /// Only bowls of tutorial rarity get a step: a locked bowl is taught to start unlocking
        /// unless too many unlocks are running, in which case it is taught to force open, and an
        /// unlocking bowl is always taught to force open.
        /// </summary>
        protected void LobbyTutorial() {
            Tutorial.LobbyTutorialAction tutorialActionData = null;

            if (fishBowl.Template.rarity == FishBowlRarity.TUTORIAL)
            {
                if (fishBowl.State == FishBowlSlotState.LOCKED)
                {
                    if (!BranoVex.Util.Singleton<FishBowlService>.Instance.TooManyUnlocksInProgress())
                    {
                        tutorialActionData = View.GetLobbyTutorialAction(Tutorial.LobbyTutorialState.TAP_START_UNLOCK);
                        Debug.Log("==== !!! LobbyTutorial ShowMaskPopup : LobbyTutorialState.TAP_START_UNLOCK");
                    }
                    else
                    {
                        tutorialActionData = View.GetLobbyTutorialAction(Tutorial.LobbyTutorialState.TAP_FORCE_OPEN);
                        Debug.Log("==== !!! LobbyTutorial ShowMaskPopup in TooManyUnlocksInProgress : LobbyTutorialState.TAP_FORCE_OPEN");
                    }
                }
                else  if (fishBowl.State == FishBowlSlotState.UNLOCKING)
                {
                    tutorialActionData = View.GetLobbyTutorialAction(Tutorial.LobbyTutorialState.TAP_FORCE_OPEN);
                    Debug.Log("==== !!! LobbyTutorial ShowMaskPopup in TooManyUnlocksInProgress : LobbyTutorialState.TAP_FORCE_OPEN");
                }

                if (tutorialActionData != null)
                {
                    // The action controller is built once and then reused, with each later step
                    // handed to Show.
                    if (tutorialAction == null)
                    {
                        tutorialAction = new Tutorial.LobbyTutorialActionController(tutorialActionData);
                    }
                    tutorialAction.Show(tutorialActionData, null);
                }
                
            }
        }
    }
}
