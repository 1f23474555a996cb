/*
 * Drives the post-battle invite popup. Show(friendData) stores the friend and fills the view.
 * Pressing invite hides the popup and sends a friend invitation to that friend's Id, so
 * Show(friendData) must have run before the invite button is used.
 */
using EatMe.FriendList;
using BranoVex.Util;

namespace EatMe.FriendList
{
    public class PostBattleInvitePopupController : PopupViewController<PostBattleInvitePopupController, PostBattleInvitePopupView>
    {
        private IPotentialFriendData friendData;

        protected override void Awake()
        {
            base.Awake();
            View.OnInviteFriend += () =>
            {
                Hide();
                Singleton<FriendService>.Instance.SendFriendInvitation(friendData.Id);
            };
            View.OnRequestCloseEvent += Hide;

        }

        public void Show(IPotentialFriendData friendData)
        {
            this.friendData = friendData;
            this.View.SetData(friendData);
            Show();
        }
    }
}
