/*
 * Runs the lobby's friends page. On Awake it finds its ILobbyFriendsView and registers it with
 * FriendService. When the page is shown, it opens the friend-request popup if any requests are
 * pending and shows the friend list otherwise.
 */
using EatMe.FriendList;
using EatMe.UI;
using EatMe.UI.Lobby;
using BranoVex.Util;
using Calleza.Enums;
using UnityEngine;

public class LobbyFriendsPageController : LobbyPage, ILobbyPageController
{
    private ILobbyFriendsView view;
    public Transform ViewTransform
    {
        get { return transform; }
    }

    public PageType pageType
    {
        get { return PageType.FRIENDS; }
    }
    
    public override void ShowPage(bool flag)
    {
        // The base page handles showing or hiding the page itself; this method only adds what to
        // display when the page opens.
        base.ShowPage(flag);

        if (flag)
        {
            // The popup takes priority: the friend list is shown only when no requests are
            // pending.
            if (Singleton<FriendService>.Instance.FriendRequests.Length > 0)
            {
                PopupController<FriendRequestPopupController>.Instance.Show();
            }
            else
            {
                view.ShowFriendList();
            }
        }
    }

    protected override void Awake()
    {
        // Base setup runs first; the view must be on this GameObject before it is registered.
        base.Awake();

        view = GetComponent<ILobbyFriendsView>();
        Singleton<FriendService>.Instance.RegisterLobbyView(view);
    }
}
