/*
 * Drives the fish bowl detail popup. Awake localizes the fixed labels and routes the three buttons
 * to the OnRequestForceOpen, OnRequestUnlock and OnRequestClose events, which a listener outside
 * the class handles. SetupView fills the whole popup from a slot state and a template and plays
 * the show animations. It keeps the blocker active until a coroutine has waited out the content
 * animation and raised OnReadyForLobbyTutorial. While a bowl unlocks, OnUpdateUnlockTimeLeftSec
 * refreshes only the clock, the force-open cost and the two action buttons, and the tutorial asks
 * GetLobbyTutorialAction which button to force a tap on.
 */
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Util;
using TMPro;
using SmartLocalization;
using Calleza.Enums;
using Calleza.Packets;
using System.Collections;
using System;
using System.Linq;

namespace EatMe.FishBowl
{
    public class FishBowlPopupView : MonoBehaviour, IFishBowlPopupView, Tutorial.IGetLobbyTutorialAction, IView
    {
        /// <summary>
        /// Prefix for every reward count, so a reward max of 12 is shown as "x12".
        /// </summary>
        const string REWARD_COUNT_FORMAT = "x{0}";
        /// <summary>
        /// Localization key for the bowl name, completed with the rarity enum member's name.
        /// </summary>
        const string FISH_BOWL_NAME_FORMAT = "FishBowlRarity_{0}";
        /// <summary>
        /// TextMeshPro sprite tag placed after the number, so a cost of 50 becomes
        /// "50&lt;sprite=1&gt;".
        /// </summary>
        const string COST_FORMAT = "{0}<sprite=1>";
        /// <summary>
        /// State names played by SetupView on the bowl, content and background animators; each must
        /// match a state in its animator controller.
        /// </summary>
        const string FISH_BOWL_ANIMATOR_SHOW = "show";
        const string CONTENT_ANIMATOR_SHOW = "showcontent";
        const string BG_ANIMATOR_SHOW = "backgoundshow";

        public UI.Bubble.BubbleMsgViewData BubbleDefaultData;

        public Text fishName;

        public FishBowlRewardValueView GoldView;
        public FishBowlRewardValueView UncommonView;
        public FishBowlRewardValueView CommonView;
        public FishBowlRewardValueView RareView;
        public FishBowlRewardValueView EpicView;
        public FishBowlRewardValueView TicketView;

        public Text timeTitle;
        public UI.AnimatedClockView clockView;
        public Text openNowText;
        public TextMeshProUGUI costText;
        public Text startUnlockText;
        public FishBowlImageView fishBowlImage;

        public Button OpenNowButton;
        public Button StartUnlockButton;
        public Button ClosePopup;

        public Animator fishBowlAnimator;
        public Animator contentAnimator;
        public Animator bgAnimator;
        /// <summary>
        /// Both action buttons are moved under this transform on every SetupView.
        /// </summary>
        public Transform ButtonPlaceholder;
        /// <summary>
        /// Set active at the start of SetupView and turned off only after the content show
        /// animation has run and OnReadyForLobbyTutorial has fired.
        /// </summary>
        public GameObject blocker;
        public GameObject timerView;

        public Text tooManyFishBowlProgesssText;

        public event System.Action OnRequestForceOpen;
        public event System.Action OnRequestUnlock;
        public event System.Action OnRequestClose;
        public event System.Action OnReadyForLobbyTutorial;

        private string HourString;
        private string MinString;
        private string SecString;

        private Tutorial.LobbyTutorialState currentLobbyTutorialState;

        /// <summary>
        /// Runs once per instance, so labels are localized and listeners added a single time no
        /// matter how often SetupView is called later.
        /// </summary>
        private void Awake() {
            Localization();
            this.OpenNowButton.onClick.AddListener(OnOpenNowButtonClicked);
            this.StartUnlockButton.onClick.AddListener(OnStartUnlockButtonClicked);
            this.ClosePopup.onClick.AddListener(OnRequestClosePopup);
        }

        /// <summary>
        /// Waits for the length of the content animator's current state on layer 0, then notifies
        /// the tutorial and hides the blocker one end-of-frame later.
        /// </summary>
        private IEnumerator WaitForShowAnimationDone() {
            yield return new WaitForSeconds(contentAnimator.GetCurrentAnimatorStateInfo(0).length);
            if (OnReadyForLobbyTutorial != null) {
                OnReadyForLobbyTutorial();
            }
            yield return new WaitForEndOfFrame();
            blocker.SetActive(false);
        }

        /// <summary>
        /// Also reads the hour, min and sec strings into fields and titles the six reward rows.
        /// </summary>
        private void Localization() {
            openNowText.text = LanguageManager.Instance.GetTextValue("OpenNow");
            startUnlockText.text = LanguageManager.Instance.GetTextValue("StartUnlock");
            timeTitle.text = LanguageManager.Instance.GetTextValue("UnlockingTakes");
            tooManyFishBowlProgesssText.text = LanguageManager.Instance.GetTextValue("AnotherFishBowlProgressing");
            HourString = LanguageManager.Instance.GetTextValue("hour");
            MinString = LanguageManager.Instance.GetTextValue("min");
            SecString = LanguageManager.Instance.GetTextValue("sec");
            GoldView.SetTitle(LanguageManager.Instance.GetTextValue("Gold"));
            UncommonView.SetTitle(LanguageManager.Instance.GetTextValue("Uncommon"));
            CommonView.SetTitle(LanguageManager.Instance.GetTextValue("Common"));
            RareView.SetTitle(LanguageManager.Instance.GetTextValue("Rare"));
            EpicView.SetTitle(LanguageManager.Instance.GetTextValue("Epic"));
            TicketView.SetTitle(LanguageManager.Instance.GetTextValue("Ticket"));
        }

        /// <summary>
        /// The button handlers only raise their event; with no subscriber a click does nothing.
        /// </summary>
        private void OnRequestClosePopup() {
            if (OnRequestClose != null) {
                OnRequestClose();
            }
        }

        private void OnOpenNowButtonClicked() {
            if (OnRequestForceOpen != null) {
                OnRequestForceOpen();
            }
        }

        private void OnStartUnlockButtonClicked() {
            if (OnRequestUnlock != null) {
                OnRequestUnlock();
            }
        }

        /// <summary>
        /// Each call fully resets the popup, so it can be reused for another bowl.
        /// </summary>
        public void SetupView(FishBowlSlotState fishBowlSlotState, FishBowlTemplate template, bool tooManyUnlocksInProgress, 
                              bool doubleUnlockActive, int costToForceOpen, bool hasEnoughToForceOpen) {
            blocker.SetActive(true);
            fishBowlAnimator.Play(FISH_BOWL_ANIMATOR_SHOW);
            contentAnimator.Play(CONTENT_ANIMATOR_SHOW);
            bgAnimator.Play(BG_ANIMATOR_SHOW);
            StartUnlockButton.transform.SetParent(ButtonPlaceholder);
            OpenNowButton.transform.SetParent(ButtonPlaceholder);
            SetBowlRarity(template.rarity);
            SetTime(template.totalUnlockTimeSec);
            // SetUnlockActive runs after SetState and sets both buttons again, so the final button
            // visibility after setup comes from SetUnlockActive.
            SetState(fishBowlSlotState);
            SetUnlockActive(tooManyUnlocksInProgress,doubleUnlockActive, fishBowlSlotState);
            SetRewards(template.rewards);
            SetTicketData(template.TournamentTicketCount());
            SetForceOpenCost(costToForceOpen, hasEnoughToForceOpen);
            // Started last so the blocker stays on for the whole show animation.
            StartCoroutine(WaitForShowAnimationDone());
        }

        /// <summary>
        /// Only called for a bowl that is unlocking: forcing UNLOCKING shows Open Now and hides
        /// Start Unlock, and the cost is refreshed each tick.
        /// </summary>
        public void OnUpdateUnlockTimeLeftSec(int unlockTimeLeftInSec, int costToForceOpen, bool hasEnoughToForceOpen) {
            SetState(FishBowlSlotState.UNLOCKING);
            SetForceOpenCost(costToForceOpen, hasEnoughToForceOpen);
            SetTime(unlockTimeLeftInSec);
        }

        /// <summary>
        /// Each tier row is shown only when a matching reward exists and displays its max. The
        /// FISH_PART and FISH_RESOURCE types of a tier share one row, and when both are present
        /// only the first in array order is shown. Any other reward type has no row here.
        /// </summary>
        protected void SetRewards(FishBowlReward[] rewards) {
            // FirstOrDefault gives null when there is no gold reward, which hides the row and
            // skips the value.
            FishBowlReward goldReward = rewards.FirstOrDefault(reward => reward.type == FishBowlRewardType.GOLD);
            GoldView.SetActive(goldReward != null);
            if (goldReward != null) {
                GoldView.SetValue(string.Format(REWARD_COUNT_FORMAT, goldReward.max));
            }

            FishBowlReward uncommonReward = rewards.FirstOrDefault(reward => reward.type == FishBowlRewardType.UNCOMMON_FISH_PART 
                                                                             || reward.type == FishBowlRewardType.UNCOMMON_FISH_RESOURCE);
            UncommonView.SetActive(uncommonReward != null);
            if (uncommonReward != null) {
                UncommonView.SetValue(string.Format(REWARD_COUNT_FORMAT, uncommonReward.max));
            }

            FishBowlReward commonReward = rewards.FirstOrDefault(reward => reward.type == FishBowlRewardType.COMMON_FISH_PART 
                                                                           || reward.type == FishBowlRewardType.COMMON_FISH_RESOURCE);
            CommonView.SetActive(commonReward != null);
            if (commonReward != null) {
                CommonView.SetValue(string.Format(REWARD_COUNT_FORMAT, commonReward.max));
            }

            FishBowlReward rareReward = rewards.FirstOrDefault(reward => reward.type == FishBowlRewardType.RARE_FISH_PART 
                                                                         || reward.type == FishBowlRewardType.RARE_FISH_RESOURCE);
            RareView.SetActive(rareReward != null);
            if (rareReward != null) {
                RareView.SetValue(string.Format(REWARD_COUNT_FORMAT, rareReward.max));
            }

            FishBowlReward epicReward = rewards.FirstOrDefault(reward => reward.type == FishBowlRewardType.EPIC_FISH_RESOURCE 
                                                                         || reward.type == FishBowlRewardType.EPIC_FISH_PART);
            EpicView.SetActive(epicReward != null);
            if (epicReward != null) {
                EpicView.SetValue(string.Format(REWARD_COUNT_FORMAT, epicReward.max));
            }
        }

        /// <summary>
        /// The value is written even for a count of zero; the row is just hidden then.
        /// </summary>
        protected void SetTicketData(int count) {
            TicketView.SetActive(count > 0);
            TicketView.SetValue(string.Format(REWARD_COUNT_FORMAT, count));
        }

        /// <summary>
        /// Red text marks a cost the player cannot pay, white one they can.
        /// </summary>
        protected void SetForceOpenCost(int cost, bool hasEnoughToForceOpen = true) {
            costText.text = string.Format(COST_FORMAT,  cost);
            costText.color = hasEnoughToForceOpen ? Color.white : Color.red;
        }

        protected void SetFishBowlName(FishBowlRarity rarity) {
            fishName.text = LanguageManager.Instance.GetTextValue(string.Format(FISH_BOWL_NAME_FORMAT, rarity));
        }
        
        protected void SetBowlRarity(FishBowlRarity rarity) {
            fishBowlImage.UpdateImage(rarity);
            SetFishBowlName(rarity);
        }

        /// <summary>
        /// LOCKED shows only Start Unlock and UNLOCKING shows only Open Now; any other state hides
        /// both.
        /// </summary>
        protected void SetState(FishBowlSlotState state) {
            StartUnlockButton.gameObject.SetActive(state == FishBowlSlotState.LOCKED);
            OpenNowButton.gameObject.SetActive(state == FishBowlSlotState.UNLOCKING);
        }

        /// <summary>
        /// With no unlock limit reached, or with double unlock on, Start Unlock and the timer show
        /// and Open Now and the warning hide. When the limit is reached without double unlock, Open
        /// Now shows, the timer shows only for an UNLOCKING slot, and the "another bowl
        /// progressing" warning shows only for a LOCKED slot.
        /// </summary>
        protected void SetUnlockActive(bool tooManyUnlocksInProgress, bool doubleUnlockActive, FishBowlSlotState slotState) {
            StartUnlockButton.gameObject.SetActive( !tooManyUnlocksInProgress || doubleUnlockActive );
            OpenNowButton.gameObject.SetActive( tooManyUnlocksInProgress && !doubleUnlockActive );
            timerView.gameObject.SetActive( ( !tooManyUnlocksInProgress || doubleUnlockActive ) || slotState == FishBowlSlotState.UNLOCKING );
            tooManyFishBowlProgesssText.gameObject.SetActive( tooManyUnlocksInProgress && !doubleUnlockActive && slotState == FishBowlSlotState.LOCKED );
        }

        protected void SetTime(int time) {
            clockView.UpdateClockTimer(time);
        }

        /// <summary>
        /// The TAP_START_UNLOCK state points the forced tap at Start Unlock; every other state
        /// points it at Open Now.
        /// </summary>
        public Tutorial.LobbyTutorialAction GetLobbyTutorialAction(Tutorial.LobbyTutorialState state) {
            return new Tutorial.LobbyTutorialAction (
                Tutorial.LobbyTutorialActionType.FORCE_CLICK,
                BubbleDefaultData,
                state,
                (state == Tutorial.LobbyTutorialState.TAP_START_UNLOCK) ? StartUnlockButton : OpenNowButton,
                null,
                null
            );
        }
    }
}
