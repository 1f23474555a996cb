/*
 * Lists pending friend requests using a pool of FriendRequestObject rows. Each refresh clears
 * every pooled row, then fills one row per request and subscribes the view's forwarders to it. Row
 * clicks come back out through the view's own events with the same player id, and the controller
 * listens to those events.
 */
using BranoVex.Util;
using Calleza.Packets;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.FriendList
{
    public class FriendRequestsPopupView : MonoBehaviour, IView
    {
        public Button CloseButton;
        public ScrollRect scrollRect;
        public Transform RequestContrainer;
        public FriendRequestObject RequestObject;

        public event Action OnCloseButtonClicked;
        public event Action<long> OnAcceptRequest;
        public event Action<long> OnRejectRequest;
        public event Action<long> OnProfilePopupRequest;

        List<FriendRequestObject> RequestsList = new List<FriendRequestObject>();

        void Awake()
        {
            CloseButton.onClick.AddListener(CloseButtonClicked);
        }

        void CloseButtonClicked()
        {
            OnCloseButtonClicked();
        }

        public void UpdateFriendRequestList(FriendDataBasePD[] requestList)
        {
            // Every pooled row is hidden and unsubscribed first. Rows beyond the new request count
            // stay hidden, so three pooled rows and one request leave two hidden rows.
            ClearList();
            for (int i = 0; i < requestList.Length; i++)
            {
                FriendRequestObject request = GetFriendRequestObject();
                request.OnAcceptFriendRequest += AcceptFriend;
                request.OnRejectFriendRequest += RejectFriend;
                request.OnRequestProfilePopup += RequestProfilePopup;
                request.SetData(requestList[i]);                

            }
        }
        protected FriendRequestObject GetFriendRequestObject()
        {
            // Reuses the first row whose IsUsed is false. A new child is instantiated under
            // RequestContrainer only when every pooled row is in use, so the pool grows only to
            // the largest request count it has shown.
            FriendRequestObject request = RequestsList.FirstOrDefault(x => !x.IsUsed);
            if (request == null)
            {
                request = GameObjectUtil.InstantiatePrefabInChildren<FriendRequestObject>(RequestContrainer.gameObject, RequestObject);
                RequestsList.Add(request);
            }
            return request;
        }

        internal void AcceptFriend(long id)
        {
            if (OnAcceptRequest != null)
            {
                OnAcceptRequest(id);
            }

        }

        internal void RejectFriend(long id)
        {
            if (OnRejectRequest != null)
            {
                OnRejectRequest(id);
            }

        }

        internal void RequestProfilePopup(long id)
        {
            if (OnProfilePopupRequest != null)
            {
                OnProfilePopupRequest(id);
            }
        }

        void ClearList()
        {
            RequestsList.ForEach(x => { x.Clear(); });
        }
    }
}
