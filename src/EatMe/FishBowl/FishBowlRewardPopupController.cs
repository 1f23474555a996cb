/*
 * Shows the rewards from an opened fish bowl and runs the lobby tutorial steps that happen on this
 * popup. Closing can first finish the quest-claim tutorial step, and every hide raises a close
 * event for listeners. Tutorial actions from the view go to one reused action controller, and the
 * state of the last step is kept so its completion can open the evolution tutorial.
 */
using System;
using Calleza.Enums;
using BranoVex.InAppPurchase;
using BranoVex.Util;
using UnityEngine;
using EatMe.Scripts.Util;
using SmartLocalization;
using EatMe.Tutorial;
using BranoVex.Auth;
using EatMe.GameData;

namespace EatMe.FishBowl
{
    public class FishBowlRewardPopupController : PopupViewController<FishBowlRewardPopupController, IFishBowlRewardPopupView> {

        /// <summary>
        /// Raised after each Hide, including a hide that did not come from the close button.
        /// </summary>
        public event Action OnFishBowlRewardPopupCloseEvent;

        private FishBowlRarity rarity;

        private LobbyTutorialActionController tutorial;
        private LobbyTutorialState tutorialState;

        public FishBowlRewardPopupController() {}

        protected override void Awake() {
            base.Awake();
            View.OnRequestClose += OnRequestClosePopup;
            View.OnRequestLobbyTutorial += OnRequestShowLobbyTutorial;
        }

        public void Show(FishBowlRewardData[] rewards, FishBowlRarity fishBowlRarity) {
            rarity = fishBowlRarity;
            base.Show();
            View.DisplayRewards(rewards, fishBowlRarity);
        }
           
        public override void Hide() {
            base.Hide();
            if (OnFishBowlRewardPopupCloseEvent != null) {
                OnFishBowlRewardPopupCloseEvent();
            }
        }

        /// <summary>
        /// Finishing the quest-claim step before hiding means listeners of the close event already
        /// see the tutorial moved on.
        /// </summary>
        protected void OnRequestClosePopup() {
            if (BranoVex.Util.Singleton<EatMe.Tutorial.TutorialStateService>.Instance.currentLobbyTutorialState == EatMe.Tutorial.LobbyTutorialState.TAP_QUEST_CLIAM_REWARD) {
                BranoVex.Util.Singleton<EatMe.Tutorial.TutorialStateService>.Instance.FinishLobbyQuestClaimTutorial();
            }
            Hide();
        }

        protected void OnRequestShowLobbyTutorial(LobbyTutorialAction action) {
            // Steps are shown only while the service's current lobby tutorial state, as an
            // integer, is below 34.
            if ((int)BranoVex.Util.Singleton<EatMe.Tutorial.TutorialStateService>.Instance.currentLobbyTutorialState < 34) {

                // Created and subscribed only once, so OnActionDone is not attached more than once
                // however many steps are shown.
                if (tutorial == null) {
                    tutorial = new LobbyTutorialActionController(action);
                    tutorial.OnActionDoneEvent += OnActionDone;
                }
                // Saved so OnActionDone knows which step has just finished.
                tutorialState = action.tutorialState;
                tutorial.Show(action, null);
                // Keeps the tutorial mask above this popup.
                tutorial.BringToFront();
            }
        }

        protected void OnActionDone() {
            // Only FIRST_PART_FOUND leads on to another popup; any other finished step does
            // nothing here.
            switch (tutorialState) {
                case LobbyTutorialState.FIRST_PART_FOUND:
                    PopupController<EvolutionTutorialPopupController>.Instance.Show();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Offers social login through a generic popup with three buttons; the 'not now' button has
        /// no callback.
        /// </summary>
        private void ShowPlayWithFriendPopup() {
            GenericPopupController popup = PopupController<GenericPopupController>.Instance;
            string popupTitle = LanguageManager.Instance.GetTextValue("PWF_Popup_Title");
            string popupDescription = LanguageManager.Instance.GetTextValue("PWF_Popup_Msg");
            GenericButtonData facebookButtonData = new GenericButtonData {
                color = ButtonColor.FACEBOOK,
                text = LanguageManager.Instance.GetTextValue("PWF_Popup_FB"),
                callback = LoginService.Instance.ConnectToFacebook
            };
            GenericButtonData googleButtonData = new GenericButtonData {
                color = ButtonColor.GOOGLE,
                text = LanguageManager.Instance.GetTextValue("PWF_Popup_GP"),
                callback = LoginService.Instance.LoginToSocialPlatform
            };
            GenericButtonData notNowButtonData = new GenericButtonData {
                color = ButtonColor.GRAY,
                text = LanguageManager.Instance.GetTextValue("PWF_Popup_NotNow")
            };
            popup.ShowPopup(
                popupTitle,
                popupDescription,
                facebookButtonData,
                googleButtonData,
                notNowButtonData
            );
        }
    }
}
