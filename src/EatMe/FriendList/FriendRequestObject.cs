/*
 * A reusable row for one incoming friend request. SetData fills it and shows it. The accept,
 * reject and profile buttons raise events that carry the stored player id. Clear hides the row and
 * drops every subscriber, so the owning list can hand the row out again. The owning list reads
 * IsUsed to find a free row.
 */
using BranoVex.Util;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.FriendList
{
    using Calleza.Packets;

    using System;
    public class FriendRequestObject : MonoBehaviour
    {
        public Text Name;
        public Text Activity;
        public Text ActionSelected;
        public Button AcceptButton;
        public Button RejectButton;
        public Button ProfileRequestButton;
        public Image backGround;
        public Color oddColor;
        public Color evenColor;
        public bool IsUsed;
        private long playerId;
        public event Action<long> OnAcceptFriendRequest;
        public event Action<long> OnRejectFriendRequest;
        public event Action<long> OnRequestProfilePopup;

        string acceptString;
        string declineString;

        /// <summary>
        /// The strings are read once, so rows that already exist keep the text from the language
        /// active at Awake.
        /// </summary>
        void Awake()
        {
            AcceptButton.onClick.AddListener(AcceptButtonClicked);
            RejectButton.onClick.AddListener(RejectButtonClicked);
            ProfileRequestButton.onClick.AddListener(RequestProfilePopup);

            acceptString = LanguageManager.Instance.GetTextValue("Friend_accept");
            declineString = LanguageManager.Instance.GetTextValue("Friend_decline");
        }

        /// <summary>
        /// The event is raised first and the buttons are hidden afterwards, so once this runs the
        /// row cannot be answered again until SetData restores the buttons.
        /// </summary>
        void AcceptButtonClicked()
        {
            if (OnAcceptFriendRequest != null)
            {
                OnAcceptFriendRequest(playerId);
            }
            OnActionSelected(true);
        }

        void RejectButtonClicked()
        {
            if (OnRejectFriendRequest != null)
            {
                OnRejectFriendRequest(playerId);
            }
            OnActionSelected(false);
        }

        void RequestProfilePopup()
        {
            if (OnRequestProfilePopup != null)
            {
                OnRequestProfilePopup(playerId);
            }
        }

        /// <summary>
        /// Hides both decision buttons and shows a green accept label or a red decline label in
        /// their place. SetData undoes this when the row is reused.
        /// </summary>
        void OnActionSelected(bool isAccepted)
        {
            AcceptButton.gameObject.SetActive(false);
            RejectButton.gameObject.SetActive(false);
            ActionSelected.gameObject.SetActive(true);

            ActionSelected.text = isAccepted ? acceptString : declineString;
            ActionSelected.color = isAccepted ? Color.green : Color.red;
        }

        public void SetData(FriendDataBasePD data)
        {
            ActionSelected.gameObject.SetActive(false);
            AcceptButton.gameObject.SetActive(true);
            RejectButton.gameObject.SetActive(true);
            // Stripes rows by their position among siblings: indexes 0, 2 and 4 get evenColor, and
            // 1, 3 and 5 get oddColor.
            backGround.color = transform.GetSiblingIndex() % 2 == 0 ? evenColor : oddColor;
            Name.text = data.displayName;
            playerId = data.id;
            Activity.text = data.Activity.ToString();
            IsUsed = true;
            gameObject.SetActive(IsUsed);
        }

        public void Clear()
        {
            IsUsed = false;
            gameObject.SetActive(IsUsed);
            // The list subscribes again on every refresh, so without this reset one click would
            // fire each handler once per refresh.
            OnAcceptFriendRequest = null;
            OnRejectFriendRequest = null;
            OnRequestProfilePopup = null;
        }
    }
}
