/*
 * Controls the final-standings popup. Awake wires the view's close request to Hide and its profile
 * request to ProfileService. ShowLeaderboard hands the player entries to the view before calling
 * Show, so the popup opens already filled.
 */
using System;
using EatMe.Profile;
using EatMe.Scripts.Util;
using EatMe.Trophy;
using BranoVex.Util;
using UnityEngine;
using Calleza.Enums;

namespace EatMe.Leaderboard
{
    public class LobbyLeaderboardFinalStandingPopupController : PopupViewController<LobbyLeaderboardFinalStandingPopupController,  LobbyLeaderboardFinalStandingPopupView>
    {
        protected override void Awake()
        {
            base.Awake();
            View.OnCloseClickedEvent += Hide;
            View.OnRequestProfilePopupEvent += OnRequestProfilePopup;
        }

        public void ShowLeaderboard(ITrophyLeadboardPlayerData[] items)
        {
            View.ShowLeaderboard(items);            
            Show();
        }

        protected void OnRequestProfilePopup(Int64 playerId)
        {
            Singleton<ProfileService>.Instance.RequestProfilePopupInfo(playerId, true);            
        }
    }
}
