/*
 * View for the daily item confirmation popup. The close, background and No buttons all raise
 * OnRequestCloseEvent, and Yes raises OnRequestBuyEvent. DisplayBuySkinPopup logs the item ids,
 * then fills in the name, price text, price colour and icon from the item.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using BranoVex.Util;
using Debug = BranoVex.Util.Debug;


public class BuyDailyItemPopupView : MonoBehaviour, IView {
	public Button CloseButton;
	public Button BlackBGButton;
	public Button YesButton;
	public Button NoButton;

	public Image itemIcon;

	public Text ItemNameText;
	public TextMeshProUGUI PriceText;
	public Text NoText;

	public Color NormalPriceColor;
	public Color NotEnoughPriceColor;

	public event Action OnRequestCloseEvent;
	public event Action OnRequestBuyEvent;

	void Awake() {
		CloseButton.onClick.AddListener(OnCloseClicked);
		BlackBGButton.onClick.AddListener(OnCloseClicked);
		NoButton.onClick.AddListener(OnCloseClicked);
		YesButton.onClick.AddListener(OnBuyClicked);
	}

	void OnCloseClicked() {
		if (OnRequestCloseEvent != null) {
			OnRequestCloseEvent();
		}
	}

	void OnBuyClicked() {
		if (OnRequestBuyEvent != null) {
			OnRequestBuyEvent ();
		}
	}

	public void DisplayBuySkinPopup (ShopItem item, bool isEnoughPrice) {
		Debug.LogFormat ("ItemId : {0} | FishId : {1} | SkinId : {2}", item.ItemId, item.FishId, item.SkinTypeId);
		ItemNameText.text = item.ItemName;
		PriceText.text = item.PriceString;
		// The colour follows the item's own IsEnoughPrice flag, not the isEnoughPrice argument.
		PriceText.color = item.IsEnoughPrice ? NormalPriceColor : NotEnoughPriceColor;
		// The icon is looked up in ResourcesService by item type and item id.
		itemIcon.sprite = ResourcesService.Instance.GetShopItemIcon (item.itemType, item.ItemId);
	}
}
