/*
 * Popup that lists the giftable resources and records the one the player picks as a gift request,
 * then closes.
 */
using EatMe.FishCollection;
using BranoVex.Util;
using UnityEngine;
using EatMe.Scripts.Util;

namespace EatMe.Gifting
{
    public class RequestItemPopupController : PopupViewController<RequestItemPopupController, RequestItemPopupView>
    {
        protected override void Awake()
        {
            base.Awake();
            View.OnRequestItemEvent += OnRequestItem;
            View.OnRequestCloseEvent += Hide;
        }

        public override void Show()
        {
            base.Show();

            // The list is rebuilt on every Show, so it follows the current fish collection.
            View.UpdateItems(Singleton<FishCollectionService>.Instance.GetGiftableResources());
        }

        private void OnRequestItem(short itemId)
        {
            // The request is stored before hiding, so closing the popup never loses the choice.
            Singleton<GiftService>.Instance.SetGiftRequest(itemId);
            Hide();
        }
    }
}
