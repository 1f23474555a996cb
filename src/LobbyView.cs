/*
 * Builds the lobby at runtime: Awake spawns a background effect and every prefab under the Lobby
 * 2.0 views resource folder as children, then finds the page, bottom-bar and top-bar controllers
 * among them and wires their events. Page changes from the bottom bar or from outside callers go
 * through ChangePage, which updates pages, top bar and bottom bar together. The top bar's coin and
 * diamond shortcuts route through LobbyController and also set the shop focus and purchase source.
 * ShowLobby hides or shows the whole lobby through a CanvasGroup instead of deactivating it.
 */
using System.Collections.Generic;
using System.Linq;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.Shop;
using EatMe.UI.Lobby_2_0;
using Facebook.Unity;
using Calleza.Enums;
using BranoVex.Audio;
using BranoVex.Auth;
using BranoVex.InAppPurchase;
using BranoVex.Util;
using BranoVex.Util.Extension;
using UnityEngine;

public class LobbyView : MonoBehaviour, IView
{
    protected List<GameObject> prefabs;

    protected LobbyPagesController pagesController;
    protected LobbyBottomButtonGroupController bottomBtnsController;
    protected LobbyTopBarController topBarController;

    protected GameObject LobbyBGEffect;

    CanvasGroup canvasGroup;

    void Awake()
    {
        // The background effect is a separate root object, so ShowLobby toggles it alongside the
        // canvas.
        var prefab = Resources.Load<GameObject>("Util/LobbyBG");
        LobbyBGEffect = Instantiate(prefab);
        canvasGroup = gameObject.AddComponent<CanvasGroup>();

        // The controllers below are looked up among these spawned children; if none carries one,
        // the lookup returns null and the wiring after it throws.
        prefabs = Resources.LoadAll<GameObject>("Views/Lobby2.0/").ToList();

        prefabs.ForEach(go => { GameObjectUtil.InstantiatePrefabInChildren(gameObject, go); });

        pagesController = GetComponentInChildren<LobbyPagesController>();
        // Sibling order sets UI draw order: top bar first, pages above it, bottom buttons last and
        // so drawn on top.
        pagesController.transform.SetSiblingIndex(1);

        pagesController.OnPlayButtonClickedEvent += OnPlayButtonClicked;
        pagesController.OnFishButtonClickedEvent += OnFishButtonClicked;

        bottomBtnsController = GetComponentInChildren<LobbyBottomButtonGroupController>();
        bottomBtnsController.transform.SetSiblingIndex(2);
        bottomBtnsController.OnClickedEvent += ChangePage;

        topBarController = GetComponentInChildren<LobbyTopBarController>();
        topBarController.OnCoinClickedEvent += OnTopbarCoinClicked;
        topBarController.OnDiamondClickedEvent += OnTopbarDiamondClicked;
        topBarController.OnPlayerNameClickedEvent += OnRequestPlayerProfile;
        topBarController.transform.SetSiblingIndex(0);
        // The settings popup instance is fetched here, during Awake, and its ShowSettings becomes
        // the handler.
        topBarController.OnSettingClickedEvent += PopupController<ControllerPopupSettings>.Instance.ShowSettings;
    }

    /// <summary>
    /// Opens the battle page once all Awake wiring is done.
    /// </summary>
    void Start()
    {
        ChangePage(PageType.BATTLE);
    }

    void OnFishButtonClicked()
    {
        ChangePageFromOutside(PageType.FISHES);
    }

    void OnTopbarCoinClicked()
    {
        Singleton<LobbyController>.Instance.ChangePageFromOutside(PageType.SHOP);
        Singleton<ShopService>.Instance.SetShopListFocusTo(ProductType.CHIPS);
        MonoSingleton<ServiceIAP>.Instance.SetPurchaseSource(AcquireItemSource.TOP_BAR_COINS);
    }

    void OnTopbarDiamondClicked()
    {
        Singleton<LobbyController>.Instance.ChangePageFromOutside(PageType.SHOP);
        Singleton<ShopService>.Instance.SetShopListFocusTo(ProductType.PREMIUM_CURRENCY);
        MonoSingleton<ServiceIAP>.Instance.SetPurchaseSource(AcquireItemSource.TOP_BAR_SHELLS);
    }

    void OnRequestPlayerProfile()
    {
        Singleton<EatMe.Profile.ProfileService>.Instance.RequestProfilePopupInfo(GameDataContainer.PlayerData.PlayerId, true);
    }

    void OnPlayButtonClicked()
    {
        Singleton<LobbyController>.Instance.RequestPlayGame();
    }

    public PageType GetCurrentPage()
    {
        return pagesController.CurrentActivePage;
    }

    public void ChangePageFromOutside(PageType page)
    {
        ChangePage(page);
    }

    /// <summary>
    /// UNDEFINED skips the page switch and the top bar but is still passed to the bottom bar. The
    /// top bar is hidden only on the fishes page.
    /// </summary>
    public void ChangePage(PageType page)
    {
        if (page != PageType.UNDEFINED)
        {
            pagesController.ChangePage(page);
            topBarController.SetActive(page != PageType.FISHES);
        }

        bottomBtnsController.SetBottomBarState(page);
    }

    /// <summary>
    /// Alpha, interactable and blocksRaycasts hide the lobby while its objects stay active and keep
    /// their state; page button availability is refreshed from games played on every call.
    /// </summary>
    public void ShowLobby(bool flag)
    {
        canvasGroup.alpha = flag ? 1 : 0;
        canvasGroup.interactable = flag;
        canvasGroup.blocksRaycasts = flag;
        LobbyBGEffect.SetActive(flag);
        pagesController.UpdateButtonEnable(GameDataContainer.PlayerData.PlayerStats.gamesPlayed);
        pagesController.ShowLobby(flag);
    }

    public void UpdatePlayerCoin(long coin)
    {
        topBarController.UpdatePlayerCoin(coin);
    }

    public void UpdatePremiumCurrency(long premiumCurrency)
    {
        topBarController.UpdatePremiumCurrency(premiumCurrency);
    }

    public void SetDoubleCoinDayState(bool isOn)
    {
        pagesController.SetDoubleCoinDayState(isOn);
    }

    public void UpdateTrophies(int trophies)
    {
        topBarController.UpdateTrophies(trophies);
    }

    public void ShowGameInviteNotification(EatMe.FriendList.GameInvitation data)
    {
        topBarController.ShowGameInvite(data);
    }
}
