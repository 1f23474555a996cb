/*
 * Shop page view that sorts incoming items into the daily, fish bowl, sea shell and coin grids. It
 * also turns button clicks into events, which ShopController subscribes to in SetView. Grid tiles
 * are given OnRequestPurchaseItem, so item clicks reach the same listener. After any grid changes,
 * the dynamic-height layout is repositioned so that sections stack correctly. Focus requests made
 * before Start are deferred until Start has run, and enabling the scroll rects raises
 * OnShowShopPageEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.InAppPurchase;
using Calleza.Enums;
using BranoVex.Util;
using BranoVex.Util.TaskManager;

using System.Linq;
using EatMe.Ads;
using EatMe.Tapjoy;
using EatMe.Scripts.Util;
using SmartLocalization;
using EatMe.Lobby;
using EatMe.Popup;
using EatMe.UI.Bubble;
using EatMe.Tutorial;

public class LobbyShopView : MonoBehaviour, IShopView, IGetLobbyTutorialAction
{

    public event Action OnRequestGetFreeCoinByVideo;
    public event Action OnRequestGetFreeCoinByTapjoy;
    public event Action<string> OnRequestPurchaseItem;
    public event Action OnShowShopPageEvent;

    public Text GetFreeCoinTitle;
    public Text VideoText;
    public Text TapjoyText;
    public Button GetFreeCoinByVideoBtn;
    public Button GetFreeCoinByTapjoyBtn;

    public Text ShopListFishBowlTitle;
    public Text ShopListSeaShellTitle;
    public Text ShopListCoinTitle;
    public Text ShopListDailyItemTitle;

    public LobbyShopItemGrid DailyItemGrid;
    public LobbyShopItemGrid FishBowlGrid;
    public LobbyShopItemGrid SeaShellsGrid;
    public LobbyShopItemGrid CoinsGrid;

    public DynamicHeightVerticleLayout dynamicHeightLayout;

    public RectTransform SeaShellLine;
    public RectTransform CoinLine;

    /// <summary>
    /// Set in Start; SetShopListFocusTo reads it to decide whether the layout can be moved yet or
    /// the request must be deferred.
    /// </summary>
    protected bool isStartInited = false;
    protected ProductType focusType;
    private string videoString;
    private string noVideoString;

    private BubbleMsgController bubble;
    private List<ScrollRect> scrollRectList;

    void Awake()
    {
        // The bubble must exist before Localization, which sets its text; Init then hides it.
        bubble = new BubbleMsgController();
        bubble.SetParent(transform);
        Localization();
        GetFreeCoinByVideoBtn.onClick.AddListener(OnVideoClicked);
        GetFreeCoinByTapjoyBtn.onClick.AddListener(OnTapjoyClicked);
        Init();
    }

    void Start()
    {
        isStartInited = true;
    }

    private void Localization()
    {
        ShopListFishBowlTitle.text = LanguageManager.Instance.GetTextValue("ShopListTitle_FishBowl");
        ShopListSeaShellTitle.text = LanguageManager.Instance.GetTextValue("ShopListTitle_SeaShell");
        ShopListCoinTitle.text = LanguageManager.Instance.GetTextValue("ShopListTitle_Coin");
        videoString = LanguageManager.Instance.GetTextValue("ShopButton_Video");
        noVideoString = LanguageManager.Instance.GetTextValue("Continue_NoVideoAvailable");
        TapjoyText.text = LanguageManager.Instance.GetTextValue("ShopButton_Tapjoy");
        bubble.SetText(LanguageManager.Instance.GetTextValue("shop_daily_tooltip"));
    }

    /// <summary>
    /// Builds generated items with ids 0..count-1 and prices rising in steps of startPrice. For
    /// example, startPrice 100 and count 3 give prices 100, 200 and 300, and names such as "PREMIUM
    /// CURRENCY 2".
    /// </summary>
    private void InitShopItems(LobbyShopItemGrid grid, ProductType type, int count, int startPrice, CurrencyType currency)
    {
        List<ShopItem> items = new List<ShopItem>();

        for (int i = 0; i < count; ++i)
        {
            ShopItem item = new ShopItem();
            item.ItemId = i;
            item.itemType = type;
            item.ItemName = String.Format("{0} {1}", type.ToString().Replace("_", " "), i);
            item.ItemPrice = startPrice + i * startPrice;
            item.PriceCurrency = currency;
            items.Add(item);
        }

        grid.UpdateItems(items.ToArray(), OnRequestPurchaseItem);
    }

    private void Init()
    {
        dynamicHeightLayout.Reposition();
        bubble.Show(false);
        // The true argument also collects ScrollRects on inactive children, so EnableScrollRect
        // reaches every one of them.
        scrollRectList = GetComponentsInChildren<ScrollRect>(true).ToList();
    }

    public void UpdateItems(ShopItem[] items)
    {
        // Only CHEST, PREMIUM_CURRENCY and CHIPS items reach these grids; items of any other type
        // are dropped from this call.
        var fishBowlItems = items.Where(item => item.itemType == ProductType.CHEST).ToList();
        var seaShellItems = items.Where(item => item.itemType == ProductType.PREMIUM_CURRENCY).ToList();
        var coinItems = items.Where(item => item.itemType == ProductType.CHIPS).ToList();

        FishBowlGrid.UpdateItems(fishBowlItems.ToArray(), OnRequestPurchaseItem);
        SeaShellsGrid.UpdateItems(seaShellItems.ToArray(), OnRequestPurchaseItem);
        CoinsGrid.UpdateItems(coinItems.ToArray(), OnRequestPurchaseItem);

        // Repositions after the grids are filled, because their heights change with the number of
        // items.
        dynamicHeightLayout.Reposition();
    }


    public void UpdateDailyItems(ShopItem[] items)
    {
        DailyItemGrid.UpdateItems(items, OnRequestPurchaseItem);
    }   

    public void SetVideoAvailable(bool videoAvailable)
    {
        GetFreeCoinByVideoBtn.interactable = videoAvailable;
        VideoText.text = videoAvailable ? videoString : noVideoString;
    }

    private void OnVideoClicked()
    {
        if(OnRequestGetFreeCoinByVideo != null)
        {
            OnRequestGetFreeCoinByVideo.Invoke();
        }
    }

    private void OnTapjoyClicked()
    {
        if(OnRequestGetFreeCoinByTapjoy != null)
        {
            OnRequestGetFreeCoinByTapjoy.Invoke();
        }
    }

    public void SetShopListFocusTo(ProductType type)
    {
        // The latest type is stored so that a deferred task applies the most recent request, even
        // if several calls arrived before Start.
        focusType = type;      
        if (isStartInited)
        {            
            switch (type)
            {
                case ProductType.CHIPS:
                    (dynamicHeightLayout.transform as RectTransform).anchoredPosition = new Vector2(0, -CoinLine.anchoredPosition.y);
                    break;
                case ProductType.PREMIUM_CURRENCY:
                    (dynamicHeightLayout.transform as RectTransform).anchoredPosition = new Vector2(0, -SeaShellLine.anchoredPosition.y);
                    break;
                default:
                    break;
            }
        }
        else
        {
            // The callback applies the stored focus once Start has run, and returns false from
            // then on, which is the result it gives when no further wait is needed.
            UnityTaskManager.Instance.AddRepetableTask(() =>
            {
                if (isStartInited)
                {
                    SetShopListFocusTo(focusType);
                }
                return !isStartInited;
            });
        }
    }

    public void UpdateDailyItemTimer(long sec)
    {
        string timerString = GetTimeString(sec);
        ShopListDailyItemTitle.text = string.Format(LanguageManager.Instance.GetTextValue("ShopListTitle_DailyItem"), timerString);
    }
    
    protected string GetTimeString(float sec)
    {
        // Worked cases: 3725 gives "1h 2mins", where the seconds are dropped whenever minutes are
        // shown with hours; 3605 gives "1h 5s"; 125 gives "2mins 5s"; 0 gives "0s".
        int hr = Mathf.FloorToInt(sec / 3600);
        int min = Mathf.FloorToInt((sec / 60) % 60);
        int secS = Mathf.FloorToInt(sec % 60);

        if(hr > 0) {
            if(min > 0) return string.Format("{0}h {1}mins", hr, min);
            else if(secS > 0) return string.Format("{0}h {1}s", hr, secS);
            else return string.Format("{0}h", hr);
        } else {
            if(min > 0) {
                if(secS > 0) return string.Format("{0}mins {1}s", min, secS);
                else return string.Format("{0}mins", min);
            } else {
                return string.Format("{0}s", secS);
            }
        }
    }

    public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
    {
        return DailyItemGrid.GetLobbyTutorialAction(state);
    }

    public void EnableScrollRect(bool flag)
    {
        // Enabling the scroll rects also raises OnShowShopPageEvent, which ShopController uses to
        // run the daily-shop tooltip check. Disabling them raises nothing.
        scrollRectList.ForEach(scoll => scoll.enabled = flag);
        if(flag && OnShowShopPageEvent != null)
            OnShowShopPageEvent();
    }
}
