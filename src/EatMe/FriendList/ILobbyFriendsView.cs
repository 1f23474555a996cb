using System;
using System.Collections.Generic;
using Calleza.Enums;
using Calleza.Packets;

namespace EatMe.FriendList
{
    public interface ILobbyFriendsView
    {
        event Action OnRequestConnectToFacebook;
        event Action OnRequestConnectToSocialNetwork;
        event Action OnRequetsConnectToMigMe;
        event Action OnRefreshFriendsList;
        event Action OnOpenFacebookInvite;
        event Action OnOpenShareURL;
        event Action RequestInviteAllFriends;
        event Action RequestShowFriendGiftRequestListEvent;
        event Action<long, short> OnSendingGiftToFriend;
        event Action<long> JoinFriendEvent;
        event Action<long> InviteFriendEvent;
        event Action<long> NotifyFriendEvent;
        event Action<long> OnRequestProfileData;
        event Action OnClaimGift;
        void ShowFriendList();
        void SetReferralFriendsCount(int totalInvites, int maxIvites);
        void SetFriendsList(List<FriendData> friendsList);
        void SetGiftRequestList(List<FriendData> requestList);
        void SetFbConnectButtonState(bool enabled);
        void SetSocialConnectButtonState(bool enabled);
        void SetMigMeConnectButtonState(bool enabled);
        void SetFBInviteRewardAmount(int amt, CurrencyType cur);
        void SetFBReferralRewardAmount(int amt, CurrencyType cur);
        void UpdateGiftCollectionStatus(SM_SELF_NEEDED_ITEM_INFO setItemNeeded);
    }
}
