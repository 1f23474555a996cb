/*
 * Sends the client's gift actions to the server and reacts to the server's replies. These actions
 * are giving a gift to a player, choosing a needed item and claiming it. Localized texts are read
 * once at initialization. The needed item id is kept in `giftTemplateId`, where -1 means none.
 * Both `SetGiftRequest` and the server's needed-item packet write that id, and `ClaimGift` reads
 * it. Listeners learn of count updates through `OnMyGiftCountUpdate`, and learn the gift can be
 * collected through `OnEnableGiftCollect`.
 */
using System;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.FishCollection;
using BranoVex.Util;
using BranoVex.Network.Packets;
using BranoVex.Network;
using EatMe.UI.Announcements;
using BranoVex.EventDispatcher;
using EatMe.Popup;
using EatMe.Scripts.Util;
using SmartLocalization;

namespace EatMe.Gifting
{
    public class GiftService : Singleton<GiftService>
    {
        /// <summary>
        /// Raised for every needed-item packet, before the collect check runs.
        /// </summary>
        public event Action<SM_SELF_NEEDED_ITEM_INFO> OnMyGiftCountUpdate;
        public event Action OnEnableGiftCollect;

        /// <summary>
        /// Starts at -1, which `OnSetGiftNeeded` treats as no needed item.
        /// </summary>
        private int giftTemplateId = -1;

        private string karmaString;
        private string karmaErrorHeading;
        private string karmaErrorMessage;
        private string noItemHeading;
        private string noItemMessage;
        private string buttonOk;

        /// <summary>
        /// The texts are read here only once, so later language changes do not reach these fields.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            Server.INSTANCE.RegisterPacketListeners(this);

            karmaString = LanguageManager.Instance.GetTextValue("Gift_karmaIncreased");
            karmaErrorHeading = LanguageManager.Instance.GetTextValue("Gift_karmaErrorHeading");
            karmaErrorMessage = LanguageManager.Instance.GetTextValue("Gift_karmaErrorMessage");
            noItemHeading = LanguageManager.Instance.GetTextValue("Gift_noItemHeading");
            noItemMessage = LanguageManager.Instance.GetTextValue("Gift_noItemMessage");
            buttonOk = LanguageManager.Instance.GetTextValue("Button_Ok");

        }

        public void SendGift(long playerId, short templateId)
        {
            Debug.LogWarningFormat("== sending gift id {0} to friend {1}", templateId, playerId);

            Server.INSTANCE.SendPacket(new CM_GIVE_GIFT
            {
                playerId = playerId,
                itemId = templateId
            });
        }

        [PacketListener]
        private void OnReceivedSendGiftResponse(SM_GIVE_GIFT_RESPONSE giveGiftResponse)
        {
			Debug.LogFormat("Send gift response {0}", giveGiftResponse.result);
            // SUCCESS shows the karma text as an announcement and INVALID opens a modal popup.
            // Every other result shows `noItemMessage` as an announcement.
            if (giveGiftResponse.result == GiftGiveResult.SUCCESS)
            {
                Singleton<ServiceAnnouncements>.Instance.ShowAnnouncement(AnnouncementType.FISH_NOT_OWNED, karmaString);  
            }
            else if (giveGiftResponse.result == GiftGiveResult.INVALID)
            {
                PopupController<GenericPopupController>.Instance.ShowMessage(karmaErrorHeading, karmaErrorMessage, buttonOk);
            }
            else
            {
                Singleton<ServiceAnnouncements>.Instance.ShowAnnouncement(AnnouncementType.FISH_NOT_OWNED, noItemMessage);
            }
        }

        public void SetGiftRequest(short templateId)
        {
            Debug.LogFormat("=== SetGiftRequest({0}) ===", templateId);

            Server.INSTANCE.SendPacket(new CM_SET_GIFT_NEEDED_ITEM
            {
                itemId = templateId
            });

            // Stored as soon as the request is sent, without waiting for the server. A later
            // `SM_SELF_NEEDED_ITEM_INFO` overwrites it with the server's value.
            this.giftTemplateId = templateId;
        }

        public void ClaimGift()
        {
            // The popup is opened and filled from the cached id before the claim packet is sent,
            // so it shows whatever id was last stored, even -1.
            MonoSingleton<PopupManager>.Instance.Open<GiftCollectPopupController>();
            PopupController<GiftCollectPopupController>.Instance.SetItemData(this.giftTemplateId);

            Server.INSTANCE.SendPacket(new CM_CLAIM_GIFT_ITEM());
        }

        [PacketListener]
        private void OnSetGiftNeeded(SM_SELF_NEEDED_ITEM_INFO setItemNeeded)
        {
            this.giftTemplateId = setItemNeeded.neededItemId;
            Debug.LogFormat("Setting new gift needed item id: " + setItemNeeded.neededItemId);

            if (OnMyGiftCountUpdate != null)
                OnMyGiftCountUpdate(setItemNeeded);

            // Collect is enabled only when the count reaches the requirement and an item is set.
            // For example, a count of 5 of 5 with id 12 fires the event, while id -1 never does.
            if(setItemNeeded.neededItemCurCount >= setItemNeeded.neededItemReqCount && setItemNeeded.neededItemId > -1)
            {
                if (OnEnableGiftCollect != null)
                {
                    OnEnableGiftCollect();
                }
            }
        }
    }
}
