using System;
using Calleza.Enums;
using EatMe.Tutorial;

public interface IShopView : IGetLobbyTutorialAction
{
    event Action OnRequestGetFreeCoinByVideo;
    event Action OnRequestGetFreeCoinByTapjoy;
    event Action<string> OnRequestPurchaseItem;
    event Action OnShowShopPageEvent;
    void UpdateItems(ShopItem[] items);
    void UpdateDailyItems(ShopItem[] items);
    void UpdateDailyItemTimer(long sec);
    void SetShopListFocusTo(ProductType type);
    void EnableScrollRect(bool flag);
}
