/*
 * Queues the daily reward and mission popups at most once per local calendar day, when the game
 * enters the lobby. It subscribes to game state changes on initialization. It then checks that
 * both tutorials are done and that the last stored show date is not today. If a loading screen is
 * up, it defers until loading finishes. The last show time is kept in PlayerPrefs as a tick count
 * string.
 */
using System;
using EatMe.DailyReward;
using EatMe.GameState;
using EatMe.Mission;
using EatMe.Tutorial;
using BranoVex.Util;
using Calleza.Enums;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Lobby
{
    public class LobbyPopupQueueService : Singleton<LobbyPopupQueueService>
    {
        const string LAST_SHOWN_POPUP_TIME_KEY = "LAST_SHOWN_LOBBY_POPUPS";

        DateTime lastShownPopupsTime;


        protected override void OnInitialized()
        {
            base.OnInitialized();

            GameStateService.Instance.OnGameStateUpdated += OnGameStateChanged;
            LoadLastShownPopupsTime();
        }

        void LoadLastShownPopupsTime()
        {
            // With no saved value the default is DateTime.MinValue's ticks, whose date is never
            // today, so a first run can show popups.
            string ticksText = PlayerPrefs.GetString(LAST_SHOWN_POPUP_TIME_KEY, DateTime.MinValue.Ticks.ToString());
            lastShownPopupsTime = new DateTime(long.Parse(ticksText));
        }

        void UpdateLastShownPopupsTime()
        {
            lastShownPopupsTime = DateTime.Now;
            PlayerPrefs.SetString(LAST_SHOWN_POPUP_TIME_KEY, lastShownPopupsTime.Ticks.ToString());
        }

        void OnGameStateChanged(Calleza.Enums.GameState newGameState)
        {

            if (newGameState == Calleza.Enums.GameState.LOBBY && CanShowLobbyPopups())
            {
                if (LoadingController.Instance.isLoading)
                {
                    // Declared as null first so the lambda can refer to itself and unsubscribe
                    // after one run, leaving no handler to fire on later loads.
                    Action onCompleted = null;
                    onCompleted = () =>
                    {
                        ShowLobbyPopups();
                        LoadingController.Instance.OnLoadingFinishedEvent -= onCompleted;
                    };

                    LoadingController.Instance.OnLoadingFinishedEvent += onCompleted;
                }
                else
                {
                    ShowLobbyPopups();
                }
            }
        }

        bool CanShowLobbyPopups()
        {
            var canShowPopup = (TutorialStateService.Instance.IsLobbyTutorialCompleted && 
                                TutorialStateService.Instance.IsTutorialCompleted &&
                                lastShownPopupsTime.Date != DateTime.Today.Date);

            return canShowPopup;
        }

        void ShowLobbyPopups()
        {
            if (TutorialStateService.Instance.IsLobbyTutorialCompleted)
            {
                DailyRewardService.Instance.TryQueueToPromptPopup();
                MissionService.Instance.TryQueueToShowPopup();

                // Stamped after the queue calls, so later lobby entries on the same day fail
                // CanShowLobbyPopups.
                UpdateLastShownPopupsTime();
            }
        }
    }
}
