/*
 * Shows a grid of friends' gift requests. UpdateGiftRequests hands the data array to the base
 * GridView, and the two hooks below fill each item and pass its gift and profile requests upward
 * through this grid's own events, with the same arguments.
 */
using System;
using UnityEngine;

namespace EatMe.UI.Lobby
{
    public class FriendGiftRequestGridView : GridView<FriendGiftRequestView, FriendData>
    {
        public event Action<long, short> OnGiftToFriendEvent;
        public event Action<long> OnRequestPlayerProfileEvent;

        public void UpdateGiftRequests(FriendData[] datas)
        {
            UpdateGrid(datas);
        }


        /// <summary>
        /// All items feed the same two handlers, so subscribers learn the player and item ids but
        /// not which grid entry was tapped.
        /// </summary>
        protected override void RegisterEvents(FriendGiftRequestView item)
        {
            item.OnGiftToFriendEvent += OnGiftToFriend;
            item.OnRequestPlayerProfileEvent += OnRequestPlayerProfile;
        }


        protected override void UpdateItem(FriendGiftRequestView item, FriendData data)
        {
            item.SetData(data);
        }


        /// <summary>
        /// With no subscriber, the request is dropped silently.
        /// </summary>
        private void OnGiftToFriend(long playerId, short itemId)
        {
            if (OnGiftToFriendEvent != null)
            {
                OnGiftToFriendEvent(playerId, itemId);
            }
        }


        private void OnRequestPlayerProfile(long playerId)
        {
            if (OnRequestPlayerProfileEvent != null)
            {
                OnRequestPlayerProfileEvent(playerId);
            }
        }
    }
}
