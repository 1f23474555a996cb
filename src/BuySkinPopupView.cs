/*
 * View for the skin confirmation popup. The close, background and No buttons raise
 * OnRequestCloseEvent, and Yes raises OnRequestBuyEvent. The fish icon's animation is turned off
 * in Awake. DisplayBuySkinPopup logs the ids, sets the fish and skin names and the price, and
 * colours the price using the controller's isEnoughPrice flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using BranoVex.Util;
using Debug = BranoVex.Util.Debug;


public class BuySkinPopupView : MonoBehaviour, IView {
	public Button CloseButton;
	public Button BlackBGButton;
	public Button YesButton;
	public Button NoButton;

	public FishIcon fishIcon;

	public Text FishNameText;
	public Text SkinNameText;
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
		fishIcon.PlayAnimation (false);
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
		FishNameText.text = item.FishName;
		SkinNameText.text = item.ItemName;
		PriceText.text = item.PriceString;
		PriceText.color = isEnoughPrice ? NormalPriceColor : NotEnoughPriceColor;
		// The item's numeric FishId is cast to EatMe.Character.FishType and drawn together with
		// item.SkinId.
		fishIcon.SetFish ((EatMe.Character.FishType)item.FishId, 0, item.SkinId);
	}
}
