/*
 * Drives the lobby's friends panel: it turns button clicks and callbacks from the friend grid and
 * the gift-request grid into outgoing events, and it takes data back through public setters that
 * fill the grids, counters, progress bars and reward texts. Three panels share the space: the
 * benefit panel shown from Awake, the friend list and the gift-request list, and ToggleListViews
 * keeps exactly one of the two lists visible along with the button that switches to the other. The
 * private hasFriends flag is written only by SetFriendsList and gates the friend list, the
 * invite-all button and the gift request buttons, so a friends list should be supplied before
 * UpdateGiftCollectionStatus for those buttons to reflect it.
 */
namespace EatMe.UI.Lobby
{
    using UnityEngine;
    using System;
    using UnityEngine.UI;
    using BranoVex.Util;
    using System.Linq;
    using System.Collections.Generic;
    using EatMe.Popup;
    using EatMe.FriendList;
    using TMPro;
    using Calleza.Packets;
    using EatMe.Gifting;
    using EatMe.Scripts.Util;
    using SmartLocalization;
    using Debug = BranoVex.Util.Debug;

    public class LobbyFriendsView : MonoBehaviour,ILobbyFriendsView
    {
        /// <summary>
        /// Raised by ConnectToFB with no null check, as are the social, MigMe, refresh, Facebook
        /// invite, share and invite-all events, so each needs a subscriber before its button is
        /// clicked.
        /// </summary>
        public event Action OnRequestConnectToFacebook;

        public event Action OnRequestConnectToSocialNetwork;

        public event Action OnRequetsConnectToMigMe;

        public event Action OnRefreshFriendsList;

        public event Action OnOpenFacebookInvite;

        public event Action OnOpenShareURL;

        public event Action RequestInviteAllFriends;

        public event Action RequestShowFriendGiftRequestListEvent;

        /// <summary>
        /// Carries the friend's id and the item id from the gift-request grid unchanged.
        /// </summary>
        public event Action<long, short> OnSendingGiftToFriend;

        public event Action<long> JoinFriendEvent;

        public event Action<long> InviteFriendEvent;

        public event Action<long> NotifyFriendEvent;

        /// <summary>
        /// Raised from the profile callbacks of both grids, so a profile request looks the same
        /// whichever list it came from.
        /// </summary>
        public event Action<long> OnRequestProfileData;

        public event Action OnClaimGift;

        public GameObject friendListPanel;
        public GameObject friendBenefitPanel;
        public GameObject friendGiftRequestPanel;
        public Button fbConnectButton;
        public Button socialConnectButton;
        public Button refreshButton;
        public Button invitAllButton;
        public Button inviteButton;
        public Button shareButton;
        public Button migMeButton;
        public Button searchButton;
        public Button updateGiftRequestButton;
        public Button GCButton;
        public Button GPGButton;
        public Button FBButton;
        public Button InviteUiButton;
        public Button ShareUiButton;
        public Button showFriendsButton;
        public Button showGiftRequestsButton;
        public Button RequestGiftButton;
        public Button CollectGiftButton;
        public Image itemIcon;
        public Image RequestItemIcon;
        public Slider GiftRequestProgress;
        public TextMeshProUGUI GiftProgressCount;
        public TextMeshProUGUI GiftRequestCount;
        public Image GiftRequestCountBG;
        public GameObject friendsBenefitGroup;
        public GameObject friendsListFooter;
        public LobbyFriendsGridView friendGridView;
        public FriendGiftRequestGridView giftRequestGridView;
        public TextMeshProUGUI inviteProgressText;
        public Slider inviteProgressBar;
        public TextMeshProUGUI inviteRewardText;
        public TextMeshProUGUI referralRewardText;
        public Text inviteEarnText1;
        public Text inviteEarnText2;
        public Text referralEarnText1;
        public Text referralEarnText2;
        /// <summary>
        /// Filled by list index with keys Friends_Benefit0, Friends_Benefit1 and so on, so the list
        /// order set in the inspector decides which text each label gets.
        /// </summary>
        public List<Text> benfitsTexts;

        /// <summary>
        /// Number of friends with HasRequestGift set at the last SetFriendsList call; it drives the
        /// badge count.
        /// </summary>
        private int giftRequestCount;
        /// <summary>
        /// Becomes true only when SetFriendsList receives a non-empty list; until then
        /// ShowFriendList stays put, and the invite-all and request-gift buttons stay hidden.
        /// </summary>
        private bool hasFriends;

        /// <summary>
        /// With current 3 and required 5 this renders 3/5.
        /// </summary>
        private const string GIFT_PROGRESS_COUNT_FORMAT = "{0}/{1}";
        /// <summary>
        /// TextMeshPro sprite tag: amount 50 with a currency whose integer value is 2 renders as
        /// 50&lt;sprite=2&gt;, so the currency's enum value picks the sprite index.
        /// </summary>
        private const string INVITE_HINT_REWARD_FORMAT = "{0}<sprite={1}>";

        /// <summary>
        /// Defaults to Benefit, the first enum member, so the first non-empty friends list switches
        /// the view to the friend list automatically.
        /// </summary>
        private ViewType currentView;

        /// <summary>
        /// Wires every button and grid callback once; several buttons share a handler, such as
        /// socialConnectButton, GCButton and GPGButton, which all raise the social connect event.
        /// </summary>
        private void Awake()
        {
            fbConnectButton.onClick.AddListener(ConnectToFB);
            socialConnectButton.onClick.AddListener(ConnectToSocial);
            refreshButton.onClick.AddListener(OnRefreshList);
            inviteButton.onClick.AddListener(InviteFBFriends);
            shareButton.onClick.AddListener(OnShareClicked);
            migMeButton.onClick.AddListener(ConnectToMigMe);
            invitAllButton.onClick.AddListener(OnInviteAllFriendsClicked);
            searchButton.onClick.AddListener(OnSearchButtonClicked);
            GCButton.onClick.AddListener(ConnectToSocial);
            GPGButton.onClick.AddListener(ConnectToSocial);
            FBButton.onClick.AddListener(ConnectToFB);
            InviteUiButton.onClick.AddListener(InviteFBFriends);
            ShareUiButton.onClick.AddListener(OnShareClicked);
            showFriendsButton.onClick.AddListener(ShowFriendList);
            showGiftRequestsButton.onClick.AddListener(ShowGiftRequestsList);
            RequestGiftButton.onClick.AddListener(OnRequestGiftClicked);
            CollectGiftButton.onClick.AddListener(OnCollectGiftClicked);
            updateGiftRequestButton.onClick.AddListener(OnGiftProgressbarClicked);
            friendGridView.OnInviteEvent += OnInviteFriend;
            friendGridView.OnNotifyEvent += OnNotifyFriend;
            friendGridView.OnJoinEvent += OnJoinFriend;
            friendGridView.OnRequestProfileEvent += OnRequestPlayerProfile;

            giftRequestGridView.OnGiftToFriendEvent += OnSendingGift;
            giftRequestGridView.OnRequestPlayerProfileEvent += OnRequestPlayerProfile;

            // Starts on the benefit panel, which matches the default Benefit value of currentView.
            friendListPanel.SetActive(false);
            friendGiftRequestPanel.SetActive(false);
            friendBenefitPanel.SetActive(true);

            // GCButton is hidden here, and nothing else in this class shows it.
            GCButton.gameObject.SetActive(false);

            // The social connect button starts hidden and appears only after
            // SetSocialConnectButtonState(true).
            SetSocialConnectButtonState(false);

            invitAllButton.gameObject.SetActive(false);
            Localization();

            // Both list-switch buttons stay hidden until ToggleListViews picks a list.
            showGiftRequestsButton.gameObject.SetActive(false);
            showFriendsButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Reads the static texts from LanguageManager once, at Awake; both earn-1 labels use the
        /// same Friend_Earn_1 key.
        /// </summary>
        private void Localization()
        {
            inviteEarnText1.text = LanguageManager.Instance.GetTextValue("Friend_Earn_1");
            inviteEarnText2.text = LanguageManager.Instance.GetTextValue("Friend_InviteEarn_2");
            referralEarnText1.text = LanguageManager.Instance.GetTextValue("Friend_Earn_1");
            referralEarnText2.text = LanguageManager.Instance.GetTextValue("Friend_ReferralEarn_2");
            for (int i = 0; i < benfitsTexts.Count; i++)
            {
                benfitsTexts[i].text = LanguageManager.Instance.GetTextValue("Friends_Benefit" + i);
            }
        }

        /// <summary>
        /// Shows or hides the whole view; Unity runs Awake only the first time the object becomes
        /// active.
        /// </summary>
        public void ShowFriends(bool flag)
        {
            gameObject.SetActive(flag);
        }

        private void ConnectToFB()
        {
            OnRequestConnectToFacebook();
        }

        private void ConnectToSocial()
        {
            OnRequestConnectToSocialNetwork();
        }

        private void ConnectToMigMe()
        {
            OnRequetsConnectToMigMe();
        }

        public void InviteFBFriends()
        {
            OnOpenFacebookInvite();
        }

        private void OnInviteAllFriendsClicked()
        {
            RequestInviteAllFriends();
        }

        private void OnSearchButtonClicked()
        {
            // Opens the popup through PopupManager, then shows it through the controller's static
            // instance; every popup in this class uses this two-step order.
            MonoSingleton<PopupManager>.Instance.Open<SearchByIdPopupController>();
            PopupController<SearchByIdPopupController>.Instance.Show();
        }

        private void OnRequestGiftClicked()
        {
            MonoSingleton<PopupManager>.Instance.Open<RequestItemPopupController>();
            PopupController<RequestItemPopupController>.Instance.Show();
        }

        private void OnCollectGiftClicked()
        {
            // Does nothing when no one subscribes.
            OnClaimGift?.Invoke();
        }

        private void OnSendingGift(long id, short itemId)
        {
            OnSendingGiftToFriend?.Invoke(id, itemId);
        }

        private void OnRequestPlayerProfile(long playerId)
        {
            OnRequestProfileData?.Invoke(playerId);
        }

        private void OnNotifyFriend(long playerId)
        {
            NotifyFriendEvent?.Invoke(playerId);
        }

        private void OnInviteFriend(long playerId)
        {
            InviteFriendEvent?.Invoke(playerId);
        }

        private void OnJoinFriend(long playerId)
        {
            JoinFriendEvent?.Invoke(playerId);
        }

        private void OnFacebookConnected(bool isConnected)
        {
            SetFbConnectButtonState(!isConnected);
        }

        private void OnSocialConnected()
        {
            SetSocialConnectButtonState(false);
        }

        private void OnRefreshList()
        {
            OnRefreshFriendsList();
        }

        /// <summary>
        /// hasFriends is read after the refresh event returns, so a subscriber that calls
        /// SetFriendsList synchronously decides the outcome; with no friends the current panel
        /// stays.
        /// </summary>
        public void ShowFriendList()
        {
            OnRefreshList();
            if (hasFriends)
            {
                ToggleListViews(ViewType.FriendList);
            }
        }

        private void ShowGiftRequestsList()
        {
            // Unlike ShowFriendList, this switches even when there are no requests; the grid is
            // filled only by SetGiftRequestList.
            RequestShowFriendGiftRequestListEvent?.Invoke();
            ToggleListViews(ViewType.GiftRequestList);
        }

        /// <summary>
        /// Hides the benefit panel, which only Awake shows, so after the first toggle it stays
        /// hidden. The switch button offered always leads to the other list: the friend list shows
        /// the gift-requests button, and the gift-request list shows the friends button.
        /// </summary>
        private void ToggleListViews(ViewType view)
        {
            Debug.Log("=============ToggleListViews :: isFriendList :: " + view);
            currentView = view;
            friendBenefitPanel.SetActive(false);
            friendGiftRequestPanel.SetActive(view == ViewType.GiftRequestList);
            friendListPanel.SetActive(view == ViewType.FriendList);
            showGiftRequestsButton.gameObject.SetActive(view == ViewType.FriendList);
            showFriendsButton.gameObject.SetActive(view == ViewType.GiftRequestList);
            // Invite-all shows only on the friend list and only with at least one friend.
            invitAllButton.gameObject.SetActive(hasFriends && view == ViewType.FriendList);
        }

        public void OnShareClicked()
        {
            OnOpenShareURL();
        }

        /// <summary>
        /// Example: 2 of 5 invites shows 2/5 and a bar at 2 of 5; maxValue is set before value so
        /// the slider clamps against the new maximum, not the old one.
        /// </summary>
        public void SetReferralFriendsCount(int totalInvites, int maxIvites)
        {
           inviteProgressText.text = totalInvites + "/" + maxIvites;
           inviteProgressBar.maxValue = maxIvites;
           inviteProgressBar.value = totalInvites;
        }

        public void SetFriendsList(List<FriendData> friendsList)
        {
            // Sorts into a new list by Name, so the grid always gets alphabetical order whatever
            // order the caller passes.
            friendsList = friendsList.OrderBy(x => x.Name).ToList();
            hasFriends = friendsList.Count > 0;
            // Switches automatically only from the benefit panel; if the gift-request list is
            // showing, it stays.
            if (hasFriends && currentView == ViewType.Benefit)
            {
                ToggleListViews(ViewType.FriendList);
            }
            friendGridView.UpdateFriendList(friendsList.ToArray());
            // Example: three friends, two with HasRequestGift, gives badge text 2 with its
            // background shown; zero hides the background, though the text still reads 0.
            giftRequestCount = friendsList.Count(f => f.HasRequestGift);
            GiftRequestCount.text = giftRequestCount.ToString();
            GiftRequestCountBG.gameObject.SetActive(giftRequestCount > 0);
            Debug.Log("PWF : UpdateFriendsList " + friendsList.Count + " active self? : " + gameObject.activeSelf);
        }

        public void SetGiftRequestList(List<FriendData> requestList)
        {
            giftRequestGridView.UpdateGiftRequests(requestList.ToArray());
        }
        
        /// <summary>
        /// The connect and invite buttons are mutually exclusive: true shows connect and hides
        /// invite, false does the reverse.
        /// </summary>
        public void SetFbConnectButtonState(bool enabled)
        {
            fbConnectButton.gameObject.SetActive(enabled);
            inviteButton.gameObject.SetActive(!enabled);
            Debug.Log("PWF : SetFbConnectButtonState " + enabled);
        } 
        
        public void SetSocialConnectButtonState(bool enabled)
        {
            socialConnectButton.gameObject.SetActive(enabled);
        }

        public void SetMigMeConnectButtonState(bool enabled)
        {
            migMeButton.gameObject.SetActive(enabled);
        }

        public void SetFBInviteRewardAmount(int amt, CurrencyType cur)
        {
            inviteRewardText.text = string.Format(INVITE_HINT_REWARD_FORMAT, amt, (int)cur);
        }
        

        /// <summary>
        /// Same format as the invite reward, written to the referral text.
        /// </summary>
        public void SetFBReferralRewardAmount(int amt, CurrencyType cur)
        {
            referralRewardText.text = string.Format(INVITE_HINT_REWARD_FORMAT, amt, (int)cur);
        }

        /// <summary>
        /// A negative neededItemId means no active request. Example: id 57, current 3, required 5
        /// gives a request that is not yet collected, so the bar shows 3/5 and neither the request
        /// nor the collect button shows; at 5 of 5 the bar hides and Collect appears.
        /// </summary>
        public void UpdateGiftCollectionStatus(SM_SELF_NEEDED_ITEM_INFO setItemNeeded)
        {
            bool hasGiftRequest = setItemNeeded.neededItemId >= 0;
            bool giftCollected = !(setItemNeeded.neededItemCurCount < setItemNeeded.neededItemReqCount)
                                 && hasGiftRequest;
            // neededItemId / 10 is integer division, so 57 becomes 5 before FloorToInt; the icon
            // is looked up even with no request, but it is hidden on the next line in that case.
            itemIcon.sprite = Singleton<ResourcesService>.Instance.GetShopItemIcon(Calleza.Enums.ProductType.ITEM,
                Mathf.FloorToInt(setItemNeeded.neededItemId / 10));
            itemIcon.gameObject.SetActive(hasGiftRequest);
            // The request icon and button need both no active request and at least one friend, so
            // hasFriends must already be set by SetFriendsList.
            RequestItemIcon.gameObject.SetActive(hasFriends && !hasGiftRequest);
            // Visibility depends only on the counts, not on hasGiftRequest, so the bar also shows
            // without a request whenever current is below required.
            GiftRequestProgress.gameObject.SetActive(setItemNeeded.neededItemCurCount <
                                                     setItemNeeded.neededItemReqCount);
            RequestGiftButton.gameObject.SetActive(hasFriends && !hasGiftRequest);
            CollectGiftButton.gameObject.SetActive(giftCollected);
            // maxValue is set before value so the slider clamps against the new maximum.
            GiftRequestProgress.maxValue = setItemNeeded.neededItemReqCount;
            GiftRequestProgress.value = setItemNeeded.neededItemCurCount;
            GiftProgressCount.text = string.Format(GIFT_PROGRESS_COUNT_FORMAT, setItemNeeded.neededItemCurCount,
                setItemNeeded.neededItemReqCount);
        }

        /// <summary>
        /// Asks for confirmation before reopening the request popup; Yes runs OnRequestGiftClicked,
        /// and No passes a null callback.
        /// </summary>
        private void OnGiftProgressbarClicked()
        {
            MonoSingleton<PopupManager>.Instance.Open<GenericPopupController>();
            PopupController<GenericPopupController>.Instance.ShowQuestion("Update Request?",
                "Are you sure you want to update your request? You will loose you your current gift received.",
                "Yes", "No", OnRequestGiftClicked, null);
        }

        /// <summary>
        /// Benefit, the first member, is the default value of currentView.
        /// </summary>
        private enum ViewType
        {
            Benefit,
            FriendList,
            GiftRequestList
        }
    }

}
