using BranoVex.Util;
using EatMe.Shop;
using EatMe.UI;
using Calleza.Enums;
using UnityEngine;
/// <summary>
/// All of the lobby pages are different, each one has a controller, this class gets
/// all neccesary assets, initializes the page, and controls it.
/// </summary>
public class LobbyShopController : LobbyPage, ILobbyPageController
{
    private IShopView shopView;
    public Transform ViewTransform
    {
        get
        {
            return transform;
        }
    }

    public PageType pageType
    {
        get
        {
            return PageType.SHOP;
        }
    }

    public override void ShowPage(bool flag)
    {
        base.ShowPage(flag);
        // Scrolling follows page visibility, on while shown and off while hidden.
        shopView.EnableScrollRect(flag);
    }

    protected override void Awake()
    {
        base.Awake();

        // shopView is only set here, and ShowPage uses it with no null check, so ShowPage must not
        // run before Awake.
        shopView = GetComponent<IShopView>();
        //register this controler page to shopview so Controller can refer buttons of a page
        ShopService.Instance.RegisterShopView(shopView);
    }
}
