/*
 * Drives the lobby leaderboard screen. Each public method that shows a board state calls
 * UpdateGeneralView, which hides the loading panel and sets which tab bar, side panel, content
 * panel, top bar, clock, add-friend button and banner sprite are visible for the given leaderboard
 * type and view type; the method then passes its data to the matching child panel. Clicks from
 * child panels are relayed outward through events wired in Awake, while the two battle events
 * forward their subscribers straight to the tournament fish panel. LoadingLeaderboard shows the
 * loading panel, and the next UpdateGeneralView call hides it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EatMe.FishCollection;
using EatMe.GameData;
using EatMe.Profile;
using EatMe.Tournament;
using EatMe.Trophy;
using EatMe.UI;
using Calleza.Packets;
using BranoVex.Util;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using EatMe.Scripts.Util;

namespace EatMe.Leaderboard
{
    public class LobbyLeaderboardView : MonoBehaviour, ILobbyLeaderboardView
    {
        public LobbyLeaderboardRankPanelView rankPanel;
        public LobbyLeaderboardRewardPanelView rewardPanel;
        public LobbyLeaderboardFriendsInactivePanelView friendsInactivePanel;
        public LobbyLeaderboardFriendsLockedPanelView friendLockedPanel;
        public LobbyLeaderboardButtonPanelView buttonPanelView;
        public TournamentJoinPanelView tournamentJoinPanelView;
        public TournamentTopbarView tournamentTopbarView;
        public TournamentsFishPanelView tournamentFishPanelView;

        public GameObject LoadingPanel;
        public GameObject rulePanel;
        public Text ruleText;

        public ToggleButton switchPrizeBtn;
        public AnimatedClockView lBoardclockView;
        public AnimatedClockView tournamentClockView;

        public Text endsInText;

        public Button addFriendBtn;
        public Text addFriendText;
        public Image eventGraphic;

        public RectTransform topBar;

        /// <summary>
        /// Indexed by the integer value of ClientLeaderboardType in UpdateEventGraphic, so the
        /// array order must follow the enum. Its length must also cover every type passed in, or
        /// the lookup throws IndexOutOfRangeException.
        /// </summary>
        public Sprite[] leaderboardSprite;

        public event System.Action OnGlobalClickedEvent;

        public event System.Action OnFriendClickedEvent;

        public event System.Action OnWeeklyClickedEvent;

        public event System.Action OnDailyClickedEvent;

        public event System.Action OnTogglePrizeViewClickedEvent;

        public event System.Action OnAddMoreFriendsClickedEvent;

        public event System.Action<long> OnRequestOpenProfileEvent;

        public event System.Action OnJoinTouramentClickedEvent;
        
        /// <summary>
        /// The add and remove accessors hand subscribers to tournamentFishPanelView rather than
        /// storing them here, so that field must be assigned before anyone subscribes.
        /// </summary>
        public event System.Action<sbyte> OnBattleClickedEvent { 
            add { tournamentFishPanelView.OnRequestBattleEvent += value; } 
            remove { tournamentFishPanelView.OnRequestBattleEvent -= value; }
        }

        public event System.Action<sbyte> OnBattleNowClickedEvent
        {
            add { tournamentFishPanelView.OnRequestBattleNowEvent += value; }
            remove { tournamentFishPanelView.OnRequestBattleNowEvent -= value; }
        }

        /// <summary>
        /// Filled once in Awake with inactive children included, so scroll views under panels that
        /// are hidden at that moment are covered too. Scroll rects created after Awake are not in
        /// the list.
        /// </summary>
        private List<ScrollRect> scollRectList;
        
        public List<Text> ruleTexts;

        private void Awake()
        {
            RegisterEvent();
            Localization();
            // Passing true to GetComponentsInChildren is what picks up the scroll views under
            // currently inactive panels.
            scollRectList = GetComponentsInChildren<ScrollRect>(true).ToList();
        }

        private void RegisterEvent()
        {
            buttonPanelView.OnGlobalClickedEvent += OnGlobalClicked;
            buttonPanelView.OnFriendClickedEvent += OnFriendClicked;
            buttonPanelView.OnWeeklyClickedEvent += OnWeeklyClicked;
            buttonPanelView.OnDailyClickedEvent += OnDailyClicked;
            switchPrizeBtn.OnClickedEvent += OnSwitchPrizeClicked;
            addFriendBtn.onClick.AddListener(OnAddMoreFriendsClicked);
            friendLockedPanel.OnAddFriendClickedEvent += OnAddMoreFriendsClicked;
            rankPanel.OnRequestProfilePopupEvent += OnRequestProfilePopup;
            tournamentJoinPanelView.OnRequestJoinTournamentEvent += OnJoinTournamentClicked;
        }

        private void Localization()
        {
            addFriendText.text = LanguageManager.Instance.GetTextValue("Leaderboard_FriendLocked_AddMoreFriend");
            ruleText.text = LanguageManager.Instance.GetTextValue("tournament_rule");
            // The three ends-in strings are kept in fields rather than written to a label now,
            // because UpdateEndsInText later chooses one of them by leaderboard type.
            weeklyEndsIn = LanguageManager.Instance.GetTextValue("LeaderBoardEndsIn_Weekly");
            dailyEndsin = LanguageManager.Instance.GetTextValue("LeaderBoardEndsIn_Daily");
            tournamentEndsIn = LanguageManager.Instance.GetTextValue("LeaderBoardEndsIn_Tournament");

            // Keys are built from the list position: element 0 reads Tournament_Rule0 and element
            // 1 reads Tournament_Rule1. The order of ruleTexts therefore decides which rule each
            // label shows.
            for (int index = 0; index < ruleTexts.Count; index++)
            {
                ruleTexts[index].text = LanguageManager.Instance.GetTextValue(string.Format("Tournament_Rule{0}", index));
            }
        }

        private void OnJoinTournamentClicked()
        {
            // Like the other relay handlers below, this raises the event only if it has
            // subscribers; a click with no listener is dropped.
            if (OnJoinTouramentClickedEvent != null)
            {
                OnJoinTouramentClickedEvent.Invoke();
            }
        }

        private void OnGlobalClicked()
        {
            if (OnGlobalClickedEvent != null)
            {
                OnGlobalClickedEvent.Invoke();
            }
        }

        private void OnFriendClicked()
        {
            if (OnFriendClickedEvent != null)
            {
                OnFriendClickedEvent.Invoke();
            }
        }

        private void OnWeeklyClicked()
        {
            if (OnWeeklyClickedEvent != null)
            {
                OnWeeklyClickedEvent.Invoke();
            }
        }

        private void OnDailyClicked()
        {
            if (OnDailyClickedEvent != null)
            {
                OnDailyClickedEvent.Invoke();
            }
        }

        private void OnSwitchPrizeClicked()
        {
            if (OnTogglePrizeViewClickedEvent != null)
            {
                OnTogglePrizeViewClickedEvent.Invoke();
            }
        }

        private void OnAddMoreFriendsClicked()
        {
            if (OnAddMoreFriendsClickedEvent != null)
            {
                OnAddMoreFriendsClickedEvent.Invoke();
            }
        }

        private string weeklyEndsIn;

        private string dailyEndsin;

        private string tournamentEndsIn;

        /// <summary>
        /// Exactly one of these five panels is active when the view type matches one of them. The
        /// prize toggle's on state follows the REWARD view, but whether the toggle is visible at
        /// all is set in UpdateTouramentTopbarVisible.
        /// </summary>
        private void UpdatePanelView(LobbyLeaderboardViewType type)
        {
            rankPanel.gameObject.SetActive(type == LobbyLeaderboardViewType.RANK);
            rewardPanel.gameObject.SetActive(type == LobbyLeaderboardViewType.REWARD);
            switchPrizeBtn.SetToggleActive(type == LobbyLeaderboardViewType.REWARD);
            friendsInactivePanel.gameObject.SetActive(type == LobbyLeaderboardViewType.FRIENDS_INACTIVE);
            friendLockedPanel.gameObject.SetActive(type == LobbyLeaderboardViewType.FRIENDS_LOCKED);
            tournamentJoinPanelView.gameObject.SetActive(type == LobbyLeaderboardViewType.JOIN_TOURAMENT);
        }

        private void UpdateEventGraphic(ClientLeaderboardType type)
        {
            // For example, a type whose integer value is 2 shows leaderboardSprite[2].
            eventGraphic.sprite = leaderboardSprite[(int)type];
        }

        private void MoveButtonsTap(ClientLeaderboardType type)
        {
            buttonPanelView.MoveButtonsTap(type);
        }

        protected void OnRequestProfilePopup(long playerId)
        {
            Singleton<ProfileService>.Instance.RequestProfilePopupInfo(playerId, true);
        }
        
        /// <summary>
        /// Each call resets the visibility of every area, so whatever the previous board state left
        /// on screen is overwritten. The add-friend button appears only for FRIENDS with
        /// FRIENDS_LOCKED. UpdateFriendsInactiveView passes FRIENDS with FRIENDS_INACTIVE, so the
        /// button is hidden there.
        /// </summary>
        private void UpdateGeneralView(ClientLeaderboardType leaderboardType, LobbyLeaderboardViewType viewType)
        {
            LoadingPanel.SetActive(false);
            UpdateTouramentTopbarVisible(leaderboardType);
            UpdateLeftPanelView(leaderboardType, viewType);
            MoveButtonsTap(leaderboardType);
            UpdatePanelView(viewType);
            UpdateAddFriendButtonVisible(leaderboardType == ClientLeaderboardType.FRIENDS && viewType == LobbyLeaderboardViewType.FRIENDS_LOCKED);
            UpdateEventGraphic(leaderboardType);
        }

        private void UpdateClockVisible(bool flag)
        {
            tournamentClockView.gameObject.SetActive(flag);
        }

        private void UpdateAddFriendButtonVisible(bool flag)
        {
            addFriendBtn.gameObject.SetActive(flag);
        }

        private void UpdateTouramentTopbarVisible(ClientLeaderboardType type)
        {
            // The prize switch is shown only for tournament, daily and weekly boards. Other types,
            // such as TOTAL and FRIENDS, hide it.
            tournamentTopbarView.gameObject.SetActive(type == ClientLeaderboardType.TOURAMENT);
            switchPrizeBtn.gameObject.SetActive(type == ClientLeaderboardType.TOURAMENT ||
                                                type == ClientLeaderboardType.DAILY || 
                                                type == ClientLeaderboardType.WEEKLY);
        }

        private void UpdateLeftPanelView(ClientLeaderboardType type, LobbyLeaderboardViewType viewType)
        {
            // Tournament boards hide the tab buttons. The rule panel follows the join view, and
            // the fish panel appears only for a tournament outside the join view, i.e. once it has
            // been joined.
            buttonPanelView.gameObject.SetActive(type != ClientLeaderboardType.TOURAMENT);
            rulePanel.SetActive(viewType == LobbyLeaderboardViewType.JOIN_TOURAMENT);
            tournamentFishPanelView.gameObject.SetActive(type == ClientLeaderboardType.TOURAMENT && viewType != LobbyLeaderboardViewType.JOIN_TOURAMENT);
            UpdateEndsInText(type, viewType);
        }

        public void UpdateLeaderboards(ClientLeaderboardType type, ITrophyLeadboardPlayerData[] leaderboardRankItems)
        {
            // The layout is switched to the rank view before the items are set, so the rank panel
            // is already active when it receives them.
            UpdateGeneralView(type, LobbyLeaderboardViewType.RANK);
            rankPanel.SetRankItems(leaderboardRankItems);
            rankPanel.SetTrophyIcon(type);
        }

        public void UpdateRewardPrize(ClientLeaderboardType type, LeaderboardRewardInfo[] rewardItems)
        {
            UpdateGeneralView(type, LobbyLeaderboardViewType.REWARD);
            rewardPanel.UpdateRewardItems(type, rewardItems);
        }

        public void UpdateFriendsNotEnoughView(int friendCount, int requestFriends, FishBowlTemplate[] rewards)
        {
            UpdateGeneralView(ClientLeaderboardType.FRIENDS, LobbyLeaderboardViewType.FRIENDS_LOCKED);
            friendLockedPanel.UpdateLockedView(friendCount, requestFriends, rewards);
        }

        public void UpdateFriendsInactiveView(LobbyLeaderboardFriendsItem[] friendItems)
        {
            UpdateGeneralView(ClientLeaderboardType.FRIENDS, LobbyLeaderboardViewType.FRIENDS_INACTIVE);
            friendsInactivePanel.UpdateFriendsItems(friendItems);
        }

        /// <summary>
        /// Both clocks get the same seconds value, and their visibility decides which one the
        /// player sees. The leaderboard clock is shown by UpdateEndsInText for weekly and daily
        /// boards. The tournament clock is shown only through SetResetTimerVisible.
        /// </summary>
        public void UpdateResetTimeLeftCounter(int timeLeftInSec)
        {
            tournamentClockView.UpdateClockTimer(timeLeftInSec);
            lBoardclockView.UpdateClockTimer(timeLeftInSec);
        }

        public void SetLeaderboardHasRewards(bool interactable)
        {
            // This changes only whether the switch can be clicked; its visibility is set by
            // leaderboard type in UpdateTouramentTopbarVisible.
            switchPrizeBtn.interactable = interactable;
        }

        public void SetResetTimerVisible(bool visible)
        {
            UpdateClockVisible(visible);
        }
        
        public void UpdateJoinTouramentView(int timeRemainInSec, FishBowlTemplate[] rewards)
        {
            // As a result, the join view hides the tab buttons and the fish panel, shows the rule
            // panel and the join panel, and hides the ends-in label.
            UpdateGeneralView(ClientLeaderboardType.TOURAMENT, LobbyLeaderboardViewType.JOIN_TOURAMENT);
            tournamentJoinPanelView.UpdateJoinPanelView(timeRemainInSec, rewards);
        }

        public void UpdateTouramentTopbar(int trophy, int ticket, int ticketMax, double sec)
        {
            tournamentTopbarView.UpdateTournamentTopbar(trophy, ticket, ticketMax, sec);
        }

        public void UpdateTouramentFishPanelView(TournamentTier tierType, int star, sbyte selectedFishId, FishSet[] fishSets)
        {
            tournamentFishPanelView.UpdateFishPanelView(tierType, star, selectedFishId, fishSets);
        }

        public void SetScrollRectEnable(bool flag)
        {
            // Acts only on the scroll rects gathered in Awake.
            scollRectList.ForEach(scroll => scroll.enabled = flag);
        }

        public void LoadingLeaderboard()
        {
            LoadingPanel.SetActive(true);
        }

        private void UpdateEndsInText(ClientLeaderboardType type, LobbyLeaderboardViewType viewType)
        {
            // The ends-in label is shown for weekly, daily and tournament boards. This clock is
            // shown only for weekly and daily boards, because tournament time appears on
            // tournamentClockView.
            lBoardclockView.gameObject.SetActive(type == ClientLeaderboardType.WEEKLY || type == ClientLeaderboardType.DAILY);
            endsInText.gameObject.SetActive(type == ClientLeaderboardType.WEEKLY || type == ClientLeaderboardType.DAILY || type == ClientLeaderboardType.TOURAMENT);
            switch (type)
            {
                // TOTAL and any unlisted type leave the label text unchanged. The label was just
                // hidden for them above, so the old text is not seen.
                case ClientLeaderboardType.TOTAL:
                    break;
                case ClientLeaderboardType.WEEKLY:
                    endsInText.text = weeklyEndsIn;
                    break;
                case ClientLeaderboardType.DAILY:
                    endsInText.text = dailyEndsin;

                    break;
                case ClientLeaderboardType.TOURAMENT:
                    // This overrides the visibility set above for tournaments. For example,
                    // TOURAMENT with RANK shows the label with the tournament string, while
                    // TOURAMENT with JOIN_TOURAMENT hides it.
                    endsInText.gameObject.SetActive(viewType != LobbyLeaderboardViewType.JOIN_TOURAMENT);
                    endsInText.text = tournamentEndsIn;

                    break;
                default:
                    break;
            }
        }
    }
}
