/*
 * Controller for the search-by-id popup. It parses the typed id, asks the profile service for that
 * profile, shows a found or invalid result, and sends a friend invite to the last profile found.
 */
using UnityEngine;
using EatMe.FriendList;
using EatMe.Profile;
using BranoVex.Util;

namespace EatMe.FriendList
{
    public class SearchByIdPopupController : PopupViewController<SearchByIdPopupController, SearchByIdPopupView>
    {
        private Calleza.Packets.EMPublicPlayerInfoPD publicPlayerInfo;
        // Use this for initialization
        protected override void Awake()
        {
            base.Awake();
            View.OnInviteFriend += () =>
            {
                // Uses the unique id from the most recent successful lookup, stored in
                // publicPlayerInfo.
                Singleton<FriendService>.Instance.SendFriendInvitation(publicPlayerInfo.uniqueId);
            };
            View.OnCloseRequest += Hide;
            View.OnSearchButtonClicked += TrySearchForPlayer;
        }

        private void TrySearchForPlayer(string playerIdStr)
        {
            long id;
            // Text that is not a number, or is outside the long range, shows the invalid-id state
            // without sending any request.
            if(long.TryParse(playerIdStr, out id))
            {
                // One of two callbacks runs: the first gets the profile response, the second
                // handles a profile that does not exist.
                Singleton<ProfileService>.Instance.RequestProfileInfo(id, OnReceivedProfileInfo, OnRecieveProfileNotExistInfo);
            }
            else
            {
                View.SetDataForInvalidId();
            }
        }
        public override void Show()
        {
            // The view is reset to its search state before it becomes visible.
            View.SetUpSearchFriend();
            base.Show();
        }
        private void OnReceivedProfileInfo(Calleza.Packets.SM_PROFILE_RESPONSE profileData)
        {
            publicPlayerInfo = profileData.publicInfo;
            View.SetDataForFriendFound(publicPlayerInfo);
        }

        private void OnRecieveProfileNotExistInfo(long id)
        {
            View.SetDataForInvalidId();
        }
    }
}
