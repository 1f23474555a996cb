/*
 * Shows a purchase popup for one shop item and, when the player confirms, either starts the
 * purchase or sends them to a top-up prompt. ShowBuyCurrencyPopup must run first, because the buy
 * handler reads the item it stores.
 */
using BranoVex.InAppPurchase;
using BranoVex.Util;
using EatMe.Scripts.Util;

public class BuyCurrencyPopupController : PopupViewController<BuyCurrencyPopupController, BuyCurrencyPopupView>
{
    protected ShopItem Item;

    protected override void Awake()
    {
        base.Awake();

        View.OnRequestBuyItemEvent += OnRequestBuyItem;
        View.OnRequestClosePopupEvent += OnRequestClosePopup;
    }

    private void OnRequestClosePopup()
    {
        Hide();
    }

    private void OnRequestBuyItem()
    {
        Hide();

        // Purchase goes through the in-app purchase service by product id. A diamond-priced item
        // that cannot be bought opens the not-enough-diamonds popup instead.
        if (Item.CanBuy())
        {
            ServiceIAP.Instance.PurchaseConsumableProduct(Item.ProductId);
        }
        else if (Item.PriceCurrency == CurrencyType.DIAMOND)
        {
            PopupController<NotEnoughCurrencyPopupController>.Instance.ShowNotEnoughPopup(CurrencyType.DIAMOND, AcquireItemSource.NOT_ENOUGH_FOR_COIN_PACKS);
        }
        else
        {
            Debug.LogFormat("=== BuyCurrencyPopupController RequestBuyItem that CanNotBuy : {0}",Item.ProductId);
        }
    }

    public void ShowBuyCurrencyPopup(ShopItem item)
    {
        Item = item;

        View.DisplayItem(item);
        Show();
    }
}
