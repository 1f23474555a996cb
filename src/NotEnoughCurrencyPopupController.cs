/*
 * Popup shown when the player lacks a currency. It fills a localized title and message with the
 * localized currency name and records where the purchase attempt came from. The shop button opens
 * the shop page focused on the matching product list and closes the popup.
 */
using EatMe.Scripts.Util;
using EatMe.Shop;
using EatMe.UI.Lobby_2_0;
using Calleza.Enums;
using BranoVex.InAppPurchase;
using BranoVex.Network;
using BranoVex.Util;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class NotEnoughCurrencyPopupController : PopupController<NotEnoughCurrencyPopupController>
{
    const string TitleFormat = "NotEnoughTitle";
    const string MsgFormat = "NotEnoughMsg";

    public Text Title;
    public Text Messenge;

    public Button ButtonShop;
    public Button ButtonClose;

    CurrencyType currency;

    protected override void Awake()
    {
        base.Awake();
        ButtonShop.onClick.AddListener(OnShopClicked);
        ButtonClose.onClick.AddListener(Hide);
    }

    void OnShopClicked()
    {
        Singleton<LobbyController>.Instance.ChangePageFromOutside(PageType.SHOP);
        // Shells lead to the CURRENCY list; every other currency leads to PREMIUM_CURRENCY.
        Singleton<ShopService>.Instance.SetShopListFocusTo(currency == CurrencyType.CURRENCY_SHELLS? ProductType.CURRENCY: ProductType.PREMIUM_CURRENCY);
        Hide();
    }

    public void ShowNotEnoughPopup(CurrencyType currency, AcquireItemSource source)
    {
        this.currency = currency;
        // The localized text for TitleFormat is used as a format string, with the currency's
        // localized name as argument {0}; the currency's enum name is its lookup key.
        Title.text = string.Format(LanguageManager.Instance.GetTextValue(TitleFormat), LanguageManager.Instance.GetTextValue(currency.ToString()));
        Messenge.text = string.Format(LanguageManager.Instance.GetTextValue(MsgFormat), LanguageManager.Instance.GetTextValue(currency.ToString()));
        Show();
        // Recorded after Show, so a purchase started from this popup is tagged with this source.
        MonoSingleton<ServiceIAP>.Instance.SetPurchaseSource(source);
    }
}
