/*
 * Controller for the skin purchase popup. ShowBuySkinPopup first checks the item: if its fish is
 * not unlocked or the skin is already owned, it shows a localized announcement instead of the
 * popup. Confirming hides the popup. If CanBuy holds, it starts a ServiceIAP purchase tagged
 * BUY_SKIN; otherwise it opens the not-enough-diamonds popup.
 */
using UnityEngine;
using BranoVex.Util;
using BranoVex.InAppPurchase;
using EatMe.Shop;
using EatMe.UI.Announcements;

public class BuySkinPopupController : PopupViewController<BuySkinPopupController, BuySkinPopupView> {

	protected ShopItem Item;

	protected override void Awake () {
		base.Awake ();

		View.OnRequestBuyEvent += OnRequestBuySkin;
		View.OnRequestCloseEvent += OnRequestClosePopup;
	}

	void OnRequestClosePopup() {
		Hide ();
	}

	void OnRequestBuySkin() {
		Hide ();
		if (Item.CanBuy ()) {
			ServiceIAP.Instance.PurchaseConsumableProduct (Item.ProductId, AcquireItemSource.BUY_SKIN);
		} else {
			NotEnoughCurrencyPopupController.Instance.ShowNotEnoughPopup (CurrencyType.DIAMOND, AcquireItemSource.NOT_ENOUGH_FOR_SKINS);
		}
	}


	public void ShowBuySkinPopup(ShopItem item, bool isEnoughPrice) {
		Item = item;
		// The unlock check comes first, so a skin for a locked fish reports FISH_NOT_OWNED even if
		// it is also marked as purchased.
		if (!Item.IsFishUnlocked ()) {
			ServiceAnnouncements.Instance.ShowAnnouncement (AnnouncementType.FISH_NOT_OWNED, GetMessageText(AnnouncementType.FISH_NOT_OWNED));
		} else if (Item.IsSkinAlreadyPurchased ()) {
			ServiceAnnouncements.Instance.ShowAnnouncement (AnnouncementType.SKIN_ALREADY_OWNED, GetMessageText(AnnouncementType.SKIN_ALREADY_OWNED));
		} else {
			View.DisplayBuySkinPopup (item, isEnoughPrice);
			Show ();
		}
	}

	/// <summary>
	/// Uses the enum name as the localization key and fills {0} with the fish name or the skin's
	/// item name. Other types return an empty string. It reads Item, so Item must be set before
	/// this is called.
	/// </summary>
	string GetMessageText(AnnouncementType type) {
		switch (type) {
		case AnnouncementType.FISH_NOT_OWNED:
			return string.Format (SmartLocalization.LanguageManager.Instance.GetTextValue (type.ToString ()), Item.FishName);
		case AnnouncementType.SKIN_ALREADY_OWNED:
			return string.Format (SmartLocalization.LanguageManager.Instance.GetTextValue (type.ToString ()), Item.ItemName);
		default:
			return string.Empty;
		}
	}
}
