/*
 * Controller for the daily item popup. ShowBuyDailyItemPopup keeps the item, has the view draw it
 * and shows the popup. On confirm, it buys through ShopService when the item's IsEnoughPrice
 * holds, and otherwise opens the not-enough-currency popup for the item's price currency.
 */
using UnityEngine;
using BranoVex.Util;
using BranoVex.InAppPurchase;
using EatMe.Shop;

public class BuyDailyItemPopupController : PopupViewController<BuyDailyItemPopupController, BuyDailyItemPopupView> {

	protected ShopItem Item;

	protected override void Awake () {
		base.Awake ();

		View.OnRequestBuyEvent += OnRequestBuyDailyItem;
		View.OnRequestCloseEvent += OnRequestClosePopup;
	}

	void OnRequestClosePopup() {
		Hide ();
	}

	void OnRequestBuyDailyItem() {
		// Hide runs in both branches, before the purchase request or the follow-up popup.
		Hide ();
		if (Item.IsEnoughPrice) {
			ShopService.Instance.BuyDailyShopItem (Item.ProductId);
		} else {
			NotEnoughCurrencyPopupController.Instance.ShowNotEnoughPopup (Item.PriceCurrency, AcquireItemSource.NOT_ENOUGH_FOR_ITEMS);
		}
	}


	public void ShowBuyDailyItemPopup(ShopItem item, bool isEnoughPrice) {
		Item = item;
		View.DisplayBuySkinPopup (item, isEnoughPrice);
		Show ();
	}
}
