/*
 * Shows the lobby's friend list as a grid. UpdateFriendList passes the array to the base GridView,
 * UpdateItem fills each strip, and RegisterEvents connects every item's notify, join, invite and
 * profile events. Each of those events is then raised again from this grid with only the player
 * id, so one subscriber can handle every row.
 */
using System;

namespace EatMe.UI.Lobby
{
    public class LobbyFriendsGridView : GridView<FriendDataView, FriendData>
    {
        public event Action<long> OnNotifyEvent;
        public event Action<long> OnJoinEvent;
        public event Action<long> OnInviteEvent;
        public event Action<long> OnRequestProfileEvent;


        public void UpdateFriendList(FriendData[] datas)
        {
            UpdateGrid(datas);
        }


        protected override void RegisterEvents(FriendDataView item)
        {
            item.OnNotifyEvent += OnRequestNotify;
            item.OnJoinEvent += OnRequestJoin;
            item.OnInviteEvent += OnRequestInvite;
            item.OnRequestProfileEvent += OnRequestProfile;
        }


        /// <summary>
        /// Uses the strip layout of FriendDataView for each row.
        /// </summary>
        protected override void UpdateItem(FriendDataView item, FriendData data)
        {
            item.SetDataOnStrip(data);
        }


        /// <summary>
        /// Each relay checks for a subscriber first, so an event with no listener is simply
        /// dropped.
        /// </summary>
        private void OnRequestNotify(long playerId)
        {
            if (OnNotifyEvent != null)
            {
                OnNotifyEvent(playerId);
            }
        }


        private void OnRequestJoin(long playerId)
        {
            if (OnJoinEvent != null)
            {
                OnJoinEvent(playerId);
            }
        }


        private void OnRequestInvite(long playerId)
        {
            if (OnInviteEvent != null)
            {
                OnInviteEvent(playerId);
            }
        }


        private void OnRequestProfile(long playerId)
        {
            if (OnRequestProfileEvent != null)
            {
                OnRequestProfileEvent(playerId);
            }
        }
    }
}
