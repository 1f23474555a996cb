/*
 * Ties the friend request popup view to FriendService and ProfileService. Accept and reject pass
 * the inviter id and the answer to the service. Profile clicks ask for a profile popup. Show
 * refills the list from the service's current requests.
 */
namespace EatMe.FriendList
{
    using BranoVex.Util;
    using EatMe.Profile;

    public class FriendRequestPopupController : PopupViewController<FriendRequestPopupController, FriendRequestsPopupView>
    {
        protected override void Awake()
        {
            base.Awake();

            View.OnAcceptRequest += (long inviterId) => { OnRequestResponse(inviterId, true); };
            View.OnRejectRequest += (long inviterId) => { OnRequestResponse(inviterId, false); };

            View.OnProfilePopupRequest += (long id) => { Singleton<ProfileService>.Instance.RequestProfilePopupInfo(id, true); };

            View.OnCloseButtonClicked += Hide;
        }

        void OnRequestResponse(long inviterId, bool accepted)
        {
            Singleton<FriendService>.Instance.SendFriendInvitationResponse(inviterId, accepted);

            // Checked after the response is sent, so the popup closes itself once FriendRequests
            // is empty.
            if(Singleton<FriendService>.Instance.FriendRequests.Length == 0)
            {
                Hide();
            }
        }

        public override void Show()
        {
            base.Show();
            View.UpdateFriendRequestList(Singleton<FriendService>.Instance.FriendRequests);
        }
    }
}
