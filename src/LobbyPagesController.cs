/*
 * Builds the lobby's horizontal pages and slides between them. Awake instantiates each page prefab
 * found under the Views/LobbyPages resource folder, adds the shared fish collection page, and
 * picks out the typed controllers that later calls use. Start lays the pages out side by side by
 * page type and waits for loading to finish before it opens the battle page. ChangePage shows one
 * page and moves this object so that page sits at the centre position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Calleza.Enums;
using EatMe.FishCollection;
using BranoVex.Util;
using EatMe.UI;
using EatMe.UI.Lobby;
using Facebook.Unity;
using Debug = BranoVex.Util.Debug;

public class LobbyPagesController : MonoBehaviour 
{
    public List<ILobbyPageController> pages;

    public event Action OnPlayButtonClickedEvent;
    public event Action OnFishButtonClickedEvent;
    private LobbyStartPlayPageController startPlayController;
    private LobbyTrophyController trophyController;
    private LobbyShopController shopController;
    private FishCollectionController fishsController;
    private LobbyFriendsPageController friendsPageController;
    public PageType CurrentActivePage { get; private set; }

    private float pageWidth;


    private void Awake()
    {

        pages = new List<ILobbyPageController>();

        // Load order does not matter, because each page's position and sibling order come from its
        // pageType in Start.
        List<GameObject> prefabs = Resources.LoadAll<GameObject>("Views/LobbyPages/").ToList();
        prefabs.ForEach((prefab) => {
            ILobbyPageController page = GameObjectUtil.InstantiatePrefabInChildren(gameObject, prefab).GetComponent<ILobbyPageController>();
            pages.Add(page);
        });

        fishsController = Singleton<FishCollectionController>.Instance;
        fishsController.SetParent(transform);
        pages.Add(fishsController);

        // These lookups need the list filled above. GetPage uses First, which throws if no page
        // has the requested type.
        startPlayController = GetPage(startPlayController, PageType.BATTLE);
        trophyController = GetPage(trophyController, PageType.LEADERBOARD);
        shopController = GetPage(shopController, PageType.SHOP);
        friendsPageController = GetPage(friendsPageController, PageType.FRIENDS);

        startPlayController.OnPlayButtonClickedEvent += OnPlayButtonClicked;
        Singleton<FishCollectionService>.Instance.OnSelectedFishEvent += OnChangeFish;
        Singleton<FishCollectionService>.Instance.OnSelectedSkinEvent += OnChangeFishSkin;
        startPlayController.OnFishButtonClickedEvent += OnFishButtonClicked;
    }

    private void Start()
    {
        // Every page is taken to have the first page's width. A page with type value 3 sits at x
        // 0, and each step away shifts it by one width, so value 5 sits two widths to the right.
        // The sibling index is the type value minus one.
        pageWidth = ((RectTransform)pages[0].ViewTransform).rect.width;
        pages.ForEach((page) => {
            page.ViewTransform.SetSiblingIndex((int)(page.pageType - 1));
            page.ViewTransform.localPosition = new Vector3((((int)page.pageType) - 3) * pageWidth, 0);
        });
        if (Singleton<LoadingController>.Instance.isLoading)
        {
            Singleton<LoadingController>.Instance.OnLoadingFinishedEvent += InitPage;
        }
        else
        {
            InitPage();
        }
    }

    private void InitPage()
    {
        // Removing the handler first makes it run once per subscription. Removing a handler that
        // was never added is harmless for C# events.
        Singleton<LoadingController>.Instance.OnLoadingFinishedEvent -= InitPage;
        ChangePage(PageType.BATTLE);       
    }

    T GetPage<T>(T reference, PageType pageType) where T : ILobbyPageController
    {
        return pages.First(p => p.pageType == pageType).ViewTransform.GetComponent<T>();
    }

    void OnFishButtonClicked()
    {
        OnFishButtonClickedEvent?.Invoke();
    }

    void OnPlayButtonClicked()
    {
        OnPlayButtonClickedEvent?.Invoke();
    }

    public void ShowLobby(bool flag)
    {
        // The battle page is shown only when the flag is set and battle is also the current page.
        startPlayController.ShowPage(flag && CurrentActivePage == PageType.BATTLE);
    }

    public void ChangePage(PageType page)
    {
        CurrentActivePage = page;
        pages.ForEach((p) =>{

            p.ShowPage(p.pageType == page);
        });

        // Pages are shown or hidden by the tournament value itself. The trophy controller then
        // shows its tournament view, and the rest of the method treats the page as leaderboard, so
        // scrolling and position use the leaderboard slot.
        if(page == PageType.TOURNAMENT)
        {
            trophyController.ShowTouramentPage();
            page = PageType.LEADERBOARD;            
        }
        trophyController.EnableScrollRect(page == PageType.LEADERBOARD);
        // Moves the container by the opposite of the page offset set in Start, so value 5 moves it
        // two widths left and that page lands at x 0.
        transform.localPosition = new Vector3( (((int)page - 3) * -1) * pageWidth, 0);
    }

    protected void OnChangeFish(sbyte fishId, sbyte skinId)
    {
        startPlayController.ChangeFish(Singleton<FishCollectionService>.Instance.GetCollectedFish(fishId));
    }

    protected void OnChangeFishSkin(sbyte FishId, sbyte skinId)
    {
        Debug.Log("changing fish skin:" + skinId);
        startPlayController.ChangeFishSkin(FishId,skinId);
    }

    public void SetDoubleCoinDayState(bool isOn)
    {
        startPlayController.SetDoubleCoinDayState(isOn);
    }

    public void UpdateButtonEnable(int gamesPlayed)
    {
        startPlayController.UpdateUnlockStatusForButton(gamesPlayed);
    }
}
