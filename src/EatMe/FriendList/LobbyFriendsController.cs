/*
 * Connects the lobby friends view to the friend, gift, login, share and analytics services.
 * RegisterView stores the view and wires its events to service methods. It must run before most
 * public methods here, because they call straight into the stored view. Gift-count updates from
 * GiftService are cached in selfNeededItemInfo, and the cached value is pushed to the view again
 * whenever the friend list or the gift progress is refreshed.
 */
using System.Collections.Generic;
using System.Linq;
using EatMe.Analytics;
using EatMe.GameData;
using EatMe.Gifting;
using EatMe.Popup;
using EatMe.Profile;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.UI.Lobby;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Share;
using BranoVex.Auth;
using BranoVex.Util;

namespace EatMe.FriendList
{
    public class LobbyFriendsController
    {
        /// <summary>
        /// The {0} placeholder receives the local player's id in OnShowShareDialog.
        /// </summary>
        private const string FRIENDS_SHARE_LINK_FORMAT = "Check out EatMe.io! https://app.adjust.com/YOUR_TRACKER_TOKEN?label={0}";

        private ILobbyFriendsView view;

        /// <summary>
        /// Starts with item id -1 and zero counts until GiftService reports real info. FriendData
        /// uses a negative needed item id for "no request".
        /// </summary>
        private SM_SELF_NEEDED_ITEM_INFO selfNeededItemInfo = new SM_SELF_NEEDED_ITEM_INFO()
        {
            neededItemId = -1,
            neededItemCurCount = 0,
            neededItemReqCount = 0 
        };

        /// <summary>
        /// Handlers are only added here and none are removed. Each call therefore adds another
        /// subscription, including the GiftService one at the end, so call it once per view.
        /// </summary>
        internal void RegisterView(ILobbyFriendsView view)
        {
            this.view = view;
            view.OnOpenFacebookInvite += OnShowFacebookInvite;
            view.OnOpenShareURL += OnShowShareDialog;
            view.OnRefreshFriendsList += Singleton<FriendService>.Instance.RefreshFriendsStatus;
            view.OnRequetsConnectToMigMe += OnRequestConnectToMigMe;
            view.OnRequestConnectToFacebook += MonoSingleton<LoginService>.Instance.ConnectToFacebook;
            view.OnRequestConnectToSocialNetwork += MonoSingleton<LoginService>.Instance.LoginToSocialPlatform;
            view.InviteFriendEvent += Singleton<FriendService>.Instance.QueueToInviteFriend;
			// SendFriendNotification takes an array of ids, so the single friend id is wrapped in
			// a one-element array.
			view.NotifyFriendEvent += (friendId) =>
			{
				Singleton<FriendService>.Instance.SendFriendNotification( new long[] { friendId } );
			};
            view.JoinFriendEvent += Singleton<FriendService>.Instance.RequestToJoinFriend;
            view.RequestInviteAllFriends += Singleton<FriendService>.Instance.SendAllFriendsNotifications;
            view.OnRequestProfileData += Singleton<FriendService>.Instance.RequestProfileData;
            view.RequestShowFriendGiftRequestListEvent += Singleton<FriendService>.Instance.RequestShowFriendGiftRequest;
            //Gift
            view.OnSendingGiftToFriend += Singleton<GiftService>.Instance.SendGift;
            view.OnClaimGift += Singleton<GiftService>.Instance.ClaimGift;
            // Each gift-count update goes through UpdateGiftCollectionStatus, which caches the
            // info and then refreshes the view.
            Singleton<GiftService>.Instance.OnMyGiftCountUpdate += UpdateGiftCollectionStatus;
        }

        private void OnRequestConnectToMigMe()
        {
            Debug.Log("Requesting to connect to mig.me TODO");
        }

        private void OnShowShareDialog()
        {
            // The shared text embeds the player's id in the format string, and the analytics event
            // is sent after the share call returns.
            Share.ShareText(string.Format(FRIENDS_SHARE_LINK_FORMAT, GameDataContainer.PlayerData.PlayerId));
            Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.INVITE_FRIEND_THROUGH_SHARE);
        }

        private void OnShowFacebookInvite()
        {
            MonoSingleton<LoginService>.Instance.SendAppRequestToFbFriends();
        }

        public void ShowFriendsRequestList()
        {

            MonoSingleton<PopupManager>.Instance.Open<FriendRequestPopupController>();
            PopupController<FriendRequestPopupController>.Instance.Show();
        }

        public void UpdateFriendsList(List<FriendData> friendsList)
        {
            // Only entries with a nonzero PlayerId reach the view. Social-only friends, which
            // UpdateSocialFriendData resets to 0, are filtered out. The cached gift status is then
            // reapplied.
            view.SetFriendsList((from f in friendsList where f.ServerValidatedFriend select f).ToList());
            view.UpdateGiftCollectionStatus(selfNeededItemInfo);
        }

        public void OnFbConnectedUpdate(bool connected)
        {
            // Passes the inverse of the connection flag: true while Facebook is not connected.
            view.SetFbConnectButtonState(!connected);
        }

        public void OnSocialConnected(bool connected)
        {
            view.SetSocialConnectButtonState(false);
        }

        public void OnConnectMigMeUpdate(bool connected)
        {
            // Same inversion as the Facebook button: true while not connected.
            view.SetMigMeConnectButtonState(!connected);
        }

        public void SetFriendsReferralCount(int totalCount, int maxCount)
        {
            view.SetReferralFriendsCount(totalCount, maxCount);
        }

        public void UpdateFBInviteReward(int invite, CurrencyType currency)
        {
            view.SetFBInviteRewardAmount(invite, currency);
        }

        public void UpdateFBReferralReward(int referral, CurrencyType currency)
        {
            view.SetFBReferralRewardAmount(referral, currency);
        }

        public void UpdateGiftProgress()
        {
            view.UpdateGiftCollectionStatus(selfNeededItemInfo);
        }

        private void UpdateGiftCollectionStatus(SM_SELF_NEEDED_ITEM_INFO info)
        {
            // Replaces the cached info first, so UpdateGiftProgress sends the new values.
            selfNeededItemInfo = info;
            UpdateGiftProgress();
        }


        public void SetFriendGiftRequestData(List<FriendData> datas)
        {
            view.SetGiftRequestList(datas);
        }


    }
}
