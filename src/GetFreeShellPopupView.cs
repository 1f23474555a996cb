/*
 * View for the free-currency popup. Awake sets the localized title and Tapjoy label and caches
 * both video labels. Each button click is forwarded as an event, raised only when something has
 * subscribed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using BranoVex.Util;

public class GetFreeShellPopupView : MonoBehaviour, IView {
	public Text GetFreeCoinTitle;
	public Text VideoText;
	public Text TapjoyText;
	public Button VideoButton;
	public Button TapjoyButton;
	public Button CloseButton;

	/// <summary>
	/// Both labels are cached in Awake so SetVideoAvailable can swap them without another lookup.
	/// SetVideoAvailable therefore depends on Awake having run.
	/// </summary>
	string videoString, noVideoString;

	public event Action OnVideoClicked;
	public event Action OnTapjoyClicked;
	public event Action OnCloseClicked;

	void Awake() {
		GetFreeCoinTitle.text = LanguageManager.Instance.GetTextValue ("ShopTitle_GetFreeCoin");
		videoString = LanguageManager.Instance.GetTextValue ("ShopButton_Video");
		noVideoString = LanguageManager.Instance.GetTextValue ("Continue_NoVideoAvailable");
		TapjoyText.text = LanguageManager.Instance.GetTextValue ("ShopButton_Tapjoy");

		VideoButton.onClick.AddListener (() => {
			if(OnVideoClicked!=null) OnVideoClicked();
		});

		TapjoyButton.onClick.AddListener (() => {
			if(OnTapjoyClicked!=null) OnTapjoyClicked();
		});

		CloseButton.onClick.AddListener (() => {
			if(OnCloseClicked!=null) OnCloseClicked();
		});
	}

	public void SetVideoAvailable(bool videoAvailable) {
		// With no video ready, the button is disabled and shows the no-video text instead.
		VideoButton.interactable = videoAvailable;
		VideoText.text = videoAvailable ? videoString : noVideoString;
	}
}
