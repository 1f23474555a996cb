using UnityEngine;
using EatMe.FishBowl;
using EatMe.Scripts.Util;
using BranoVex.InAppPurchase;
using BranoVex.Util;
using Calleza.Packets;
using EatMe.GameData;

namespace EatMe.Popup
{
    public class BuyShopItemPopupController : PopupViewController<BuyShopItemPopupController, BuyShopItemPopupView> {

        string productId;
        bool canBuy;

        public void ShowBuyPremiumShopItem (string productId, int templateId, int cost)
		{
			this.productId = productId;
			AddClickListeners ();

			// Get Fish Bowl Template
			FishBowlTemplate template = FishBowlService.Instance.GetFishBowlTemplate (templateId);

			// Display template rewards
			canBuy = PlayerGameDataService.Instance.EnoughPremiumCurrency(cost);

			View.SetupViewForPurchaseShopItem (template, cost, canBuy);

			Show ();
		}

        /// <summary>
        /// What happens when the popup itself gets requested to close.
        /// </summary>
        void OnRequestClosePopup ()
		{
			RemoveClickListeners ();
			Hide ();
		}

        /// <summary>
        /// What happens when the popup's main action item is requested.
        /// </summary>
        void OnRequestBuyItem ()
		{
			Hide ();
			RemoveClickListeners ();
			if (canBuy) {
				MonoSingleton<ServiceIAP>.Instance.PurchaseConsumableProduct(productId);
			} else {
				NotEnoughCurrencyPopupController.Instance.ShowNotEnoughPopup(CurrencyType.DIAMOND, AcquireItemSource.NOT_ENOUGH_FOR_FISH_TANKS);
			}
		}

        /// <summary>
        /// Safely removes the event handlers for View.
        /// </summary>
        void RemoveClickListeners ()
		{
			View.OnRequestClose -= OnRequestClosePopup;
			View.OnRequestBuyItem -= OnRequestBuyItem;
		}

        /// <summary>
        /// Safely adds the event handlers for View.
        /// </summary>
        void AddClickListeners ()
		{
			View.OnRequestClose += OnRequestClosePopup;
			View.OnRequestBuyItem += OnRequestBuyItem;
		}
	}

}
