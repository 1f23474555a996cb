/*
 * Singleton front for the lobby screen: it creates the LobbyView under the default parent on
 * initialization and forwards page, visibility, coin, premium-currency and trophy updates to it.
 * Play requests go to LobbyService instead. Every forwarding method uses View, which OnInitialized
 * assigns.
 */
using EatMe.GameData;
using EatMe.Lobby;
using BranoVex.Util;
using Calleza.Enums;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

namespace EatMe.UI.Lobby_2_0
{
    public class LobbyController : SingletonController<LobbyController, LobbyView>
    {
        public PageType currentPage
        {
            get { return View.GetCurrentPage(); }
        }

        public bool IsLobbyShowing { get; private set; }


        protected override void OnInitialized()
        {
            View = GameObjectUtil.CreateComponentPanelInChildren<LobbyView>(LoadViewHelper.GetDefaultParentViewGameObject());
            // Index 0 places the lobby first among the parent's children, so Unity UI draws it
            // behind later siblings.
            View.transform.SetSiblingIndex(0);
        }


        public void ChangePageToLobbyActivePage()
        {
            // Re-requests the page that is already current, sending it through the same path as
            // external page changes.
            ChangePageFromOutside(View.GetCurrentPage());
        }

        
        public void ChangePageFromOutside(PageType page)
        {
            View.ChangePageFromOutside(page);
        }

        public void RequestPlayGame()
        {
            Singleton<LobbyService>.Instance.OnRequestJoinGame();
        }


        public void ShowLobby(bool show)
        {
            Debug.LogFormat("ShowLobby | {0}", show);
            // Set before forwarding, so IsLobbyShowing reflects the most recent request.
            IsLobbyShowing = show;
            View.ShowLobby(show);
        }

        public void UpdatePlayerCoin(long coin)
        {
            View.UpdatePlayerCoin(coin);
        }

        public void SetDoubleCoinDayState(bool isOn)
        {
            View.SetDoubleCoinDayState(isOn);
        }

        public void UpdatePremiumCurrency(long premiumCurrency)
        {
            View.UpdatePremiumCurrency(premiumCurrency);
        }

        public void UpdateTrophies(int trophies)
        {
            View.UpdateTrophies(trophies);
        }
    }
}
