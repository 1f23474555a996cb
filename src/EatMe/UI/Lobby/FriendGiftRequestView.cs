/*
 * A lobby row for one friend's gift request. SetData stores the FriendData and shows the friend's
 * name, the icon of the requested item and how many of that item the local player owns. It also
 * decides whether gifting is allowed. The gift and view buttons raise events using the stored
 * friend's id.
 */
using BranoVex.Util;
using EatMe;
using Calleza.Enums;
using UnityEngine;
using UnityEngine.UI;


namespace EatMe.UI.Lobby
{
    using System;

    public class FriendGiftRequestView : MonoBehaviour
    {
        public Text Name;
        public Image ItemIcon;
        public TMPro.TextMeshProUGUI MyItemCount;
        public TMPro.TextMeshProUGUI Karma;
        public Button GiftButton;
        public Button viewButton;
        FriendData friendData;
        public event Action<long, short> OnGiftToFriendEvent;
        public event Action<long> OnRequestPlayerProfileEvent;

        void Awake()
        {
            GiftButton.onClick.AddListener(OnGiftToFriendClicked);
            viewButton.onClick.AddListener(OnRequestPlayerProfileClicked);
        }

        public void SetData(FriendData data)
        {            
            friendData = data;
            // The icon lookup uses the request item id divided by 10 and floored: an id of 123
            // looks up icon 12. The gift event still sends the full id.
            ItemIcon.sprite = GetItemIconSprite(Mathf.FloorToInt(data.RequestGiftItemId / 10) );
            Name.text = data.Name;

            MyItemCount.text = data.OwnedItemCount.ToString();
            // Gifting needs at least one owned item and HasReceivedTotalGiftCounts set to false.
            // With 0 owned the button stays disabled.
            GiftButton.interactable = !data.HasReceivedTotalGiftCounts && (data.OwnedItemCount > 0);
        }

        Sprite GetItemIconSprite(int itemId)
        {
            return Singleton<ResourcesService>.Instance.GetShopItemIcon(ProductType.ITEM, itemId);
        }

        void OnGiftToFriendClicked()
        {

            if (OnGiftToFriendEvent != null)
            {                
                OnGiftToFriendEvent(friendData.PlayerId, (short)friendData.RequestGiftItemId);
            }
        }

        void OnRequestPlayerProfileClicked()
        {            
            if ( OnRequestPlayerProfileEvent != null)
            {
                OnRequestPlayerProfileEvent(friendData.PlayerId);
            }
        }
    }
}
