using System.Collections.Generic;
using System.Linq;
using EatMe.Ads;
using EatMe.Config;
using EatMe.GameData;
using EatMe.Popup;
using EatMe.Scripts.Util;
using EatMe.Tapjoy;
using EatMe.Tutorial;
using EatMe.UI.Lobby_2_0;
using Calleza.Enums;
using BranoVex.InAppPurchase;
using BranoVex.Util;
using SmartLocalization;

namespace EatMe.Shop
{
    public class ShopController
    {
        private IShopView view;

        private List<ShopItem> ShopItems;
        private List<DailyShopItem> DailyItems;

        internal void SetView(IShopView view)
        {
            this.view = view;
            view.OnRequestPurchaseItem += OnRequestPurchaseItem;
            view.OnRequestGetFreeCoinByTapjoy += ShowTapjoyOfferWall;
            view.OnRequestGetFreeCoinByVideo += () => AdsService.Instance.ShowRewardableVideoAd(() => OnSuccessfullyShownVideoAd());
            view.OnShowShopPageEvent += OnShowShopPage;

            PlayerGameDataService.Instance.OnPlayerPremiumCurrencyUpdated += UpdateShopItems;
            PlayerGameDataService.Instance.OnPlayerCoinUpdated += UpdateShopItems;
        }

        private void OnShowShopPage()
        {
            LobbyTutorial();
        }

        private void UpdateShopItems()
        {
            if(DailyItems != null)
            {
                view.UpdateDailyItems(DailyItems.ToArray());
            }

            if(ShopItems != null)
            {
                view.UpdateItems(ShopItems.ToArray());
            }
        }

        private void OnSuccessfullyShownVideoAd()
        {
            ShopService.Instance.SendSuccessfulVideoAdWatchedEvent();
        }

        private void ShowTapjoyOfferWall()
        {
            TapjoyService.Instance.ShowOfferWall();
        }

        /*
         * Opens a popup depending on which kind of product was requested.
         * Daily store items are bought directly; other products without a popup are purchased as consumables.
        */
        private void OnRequestPurchaseItem(string productId)
        {
            var inAppProduct = ServiceIAP.Instance.Products.First(p => p.productId == productId);
            if (inAppProduct.MarketType == MarketType.DAILY_CHIPS_STORE)
            {
                ShopItem shopItem = DailyItems.FirstOrDefault(item => item.ProductId == productId);
                BuyProduct(shopItem);
            }
            else if(inAppProduct.ProductType == Calleza.Enums.ProductType.CHEST) {
                PopupController<BuyShopItemPopupController>.Instance.ShowBuyPremiumShopItem(productId, inAppProduct.ItemId, (int) inAppProduct.Cost);
            }
            else if (inAppProduct.ProductType == ProductType.CHIPS || inAppProduct.ProductType == ProductType.PREMIUM_CURRENCY)
            {
                ShopItem shopItem = ShopItems.FirstOrDefault(item => item.ProductId == productId);
                PopupController<BuyCurrencyPopupController>.Instance.ShowBuyCurrencyPopup(shopItem);  
            }
            else if (inAppProduct.ProductType == Calleza.Enums.ProductType.SKIN)
            {
                ShopItem shopItem = ShopItems.FirstOrDefault(item => item.ProductId == productId);
                PopupController<BuySkinPopupController>.Instance.ShowBuySkinPopup(shopItem, shopItem.CanBuy());
            }
            else if(inAppProduct.ProductType == Calleza.Enums.ProductType.ITEM)
            {
                ShopItem shopItem = ShopItems.FirstOrDefault(item => item.ProductId == productId);
                PopupController<BuyDailyItemPopupController>.Instance.ShowBuyDailyItemPopup(shopItem, shopItem.CanBuy());
            }
            else
            {
                ServiceIAP.Instance.PurchaseConsumableProduct (productId);
            }

        }
        /*
         * Sets/Updates the ShopItems/Daily Items inside grids
        */
        public void SetShopItems(ShopItem[] items)
        {
            ShopItems = items.ToList(); //Set Shop items inside the view(LobbyShopView) 
            view.UpdateItems(items);
        }

        public void SetDailyItems(DailyShopItem[] items)
        {
            DailyItems = items.ToList();
            view.UpdateDailyItems(items);
            DailyItems.ForEach(dailyItem => ShopItems.RemoveAll(item => item.ProductId.CompareTo(dailyItem.ProductId) == 0)); //Checks if there is any extra Daily Items in ShopItems and removes them
            SetShopItems(ShopItems.ToArray()); //Update ShopItems after removing to prevent duplicaiton of Daily items. 
            
            if (LobbyController.Instance.currentPage == PageType.SHOP)
            {
                LobbyTutorial(); //Daily version is set, In case the view Start will be done later on, lets do lobby tutorial.
            }
        }
        /*
         * Scrolls to the specific type in ShopItems to show that type
        */
        public void SetShopListFocusTo(ProductType type)
        {
            view.SetShopListFocusTo(type);
        }
        
        /*
         * Returns ShopItem if the skin with specific Id in ShopItems is not null
        */
        public ShopItem GetFishSkinShopItem(int skinId)
        {            
            Debug.Log("====>SHOP ITEM HAS Skins ?? " + ShopItems.Any(x => x.itemType == ProductType.SKIN));
            return ShopItems.FirstOrDefault(item => item.itemType == ProductType.SKIN && item.ItemId == skinId);
        }

        /*
         * Updates DailyShopItem timer
        */
        public void UpdateDailyItemTimer(long sec)
        {
            view.UpdateDailyItemTimer(sec);
        }

        private void LobbyTutorial()
        {
            if(!ConfigService.Instance.GetConfigBool (ConfigNames.DAILY_SHOP_TOOLTIP) && DailyItems != null)
            {                
                if(DailyItems.Any(item => !item.CanBuy()))
                {
                    TooltipService.Instance.ShowTooltip (view.GetLobbyTutorialAction(LobbyTutorialState.DAILY_SHOP_TOOLTIP));
                    TutorialStateService.Instance.FinishDailyShopTooltip();
                }
            }
        }

        /// <summary>
        /// Checkes if Daily Item can be bought or shows not enought popup
        /// </summary>
        /// <param name="item"></param>
        private void BuyProduct(ShopItem item)
        {
            if (item.IsEnoughPrice)
            {
                ShopService.Instance.BuyDailyShopItem(item.ProductId);
            }
            else {
                PopupController<NotEnoughCurrencyPopupController>.Instance.ShowNotEnoughPopup(item.PriceCurrency, AcquireItemSource.NOT_ENOUGH_FOR_ITEMS);
            }        
        }
    }
}
