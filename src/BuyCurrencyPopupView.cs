/*
 * Popup view that shows one shop item's name, amount, price and icon and passes button clicks on
 * as events. Awake wires the close and background buttons to OnRequestClosePopupEvent and the buy
 * button to OnRequestBuyItemEvent, which a controller subscribes to. DisplayItem stores the item
 * first, because SetAmount and SetPrice read the stored Item rather than only their arguments.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using BranoVex.Util;


public class BuyCurrencyPopupView : MonoBehaviour, IView {
	public Button CloseButton;
	public Button BlackBGButton;
	public Button BuyButton;

	public Image ItemIcon;
	public Text ItemName;
	public TextMeshProUGUI ItemValue;
	public TextMeshProUGUI ItemPrice;

	public Color priceNormalColor;
	public Color priceNotEnoughColor;

	protected ShopItem Item;

	public event Action OnRequestClosePopupEvent;
	public event Action OnRequestBuyItemEvent;

	void Awake() {
		CloseButton.onClick.AddListener(OnCloseClicked);
		BlackBGButton.onClick.AddListener(OnCloseClicked);
		BuyButton.onClick.AddListener(OnRequestBuyItem);
	}

	void OnCloseClicked() {
		if (OnRequestClosePopupEvent != null) {
			OnRequestClosePopupEvent();
		}
	}

	void OnRequestBuyItem() {
		if (OnRequestBuyItemEvent != null) {
			OnRequestBuyItemEvent();
		}
	}

	public void DisplayItem(ShopItem item) {
		Item = item;
		SetItemName(item.ItemName);
		SetAmount(item.ItemExtraValue);
		SetPrice(item.NewPrice, item.PriceCurrency, item.CanBuy());
		SetIcon(ResourcesService.Instance.GetShopItemIcon(item.itemType, item.ItemId));
	}

	void SetIcon(Sprite sprite) {
		ItemIcon.sprite = sprite;
	}

	void SetItemName(string name) {
		ItemName.text = name;
	}

	void SetAmount(int amount) {
		// The amount gets an inline TextMeshPro sprite tag: PREMIUM_COIN uses sprite 0 and
		// PREMIUM_CURRENCY uses sprite 1, so 500 coins becomes "500<sprite=0>". Any other type
		// leaves the field empty.
		if (Item.itemType == Calleza.Enums.ProductType.PREMIUM_COIN) {
			ItemValue.text = string.Format("{0}<sprite=0>", amount);
		}
		else if (Item.itemType == Calleza.Enums.ProductType.PREMIUM_CURRENCY) {
			ItemValue.text = string.Format("{0}<sprite=1>", amount);
		}
		else {
			ItemValue.text = string.Empty;
		}
	}

	void SetPrice(float price, CurrencyType currency, bool isEnoughPrice) {
		ItemPrice.text = Item.PriceString;
		// Real-money prices are always white. Other currencies use priceNormalColor when CanBuy()
		// was true and priceNotEnoughColor otherwise.
		ItemPrice.color = currency == CurrencyType.REAL_MONEY ? Color.white : (isEnoughPrice ? priceNormalColor : priceNotEnoughColor);
	}
}
