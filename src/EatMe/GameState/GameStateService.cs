/*
 * Tracks the client's connection and game state and applies its side effects on the UI and device.
 * It holds one `CurrentState` value and changes it only through `SetState`. Inputs are server
 * `SM_GAME_STATE` packets, global dispatcher events about the master-server connection and auth,
 * and app-pause events. Each real change sets the main canvas render mode, the screen sleep
 * timeout and the disconnection popup, then raises `OnGameStateUpdated`. Connection failures and
 * pauses all drive the state to OFFLINE.
 */
using System;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.EventDispatcher;
using BranoVex.EventDispatcher.Unity.UnityEventListeners;
using BranoVex.Network;
using BranoVex.Network.Event;
using BranoVex.Network.Packets;
using BranoVex.Util;
using EatMe.Analytics;
using EatMe.Popup;
using EatMe.Scripts.Util;
using BranoVex.Util.TaskManager;
using SmartLocalization;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

namespace EatMe.GameState
{
	public class GameStateService : Singleton<GameStateService>
	{
		private bool showingInternetNotAvailablePopup;


		/// <summary>
		/// Raised only after a real change, once the canvas, sleep timeout and popups for the new
		/// state are already set.
		/// </summary>
		public event Action<Calleza.Enums.GameState> OnGameStateUpdated;


		public Calleza.Enums.GameState CurrentState { get; private set; }
		private Canvas mainCanvas;

		/// <summary>
		/// Sets OFFLINE directly rather than through `SetState`, so startup raises no event and
		/// shows no popup. A GameObject tagged "Canvas" must already exist, or the chained
		/// `GetComponent` call fails. Both registrations let the attributed handlers below receive
		/// events and packets.
		/// </summary>
		protected override void OnInitialized()
		{
			CurrentState = Calleza.Enums.GameState.OFFLINE;
                mainCanvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
            GlobalEventDispatcher.GED.AddEventListener(this);
            Server.INSTANCE.RegisterPacketListeners(this);
		}

        [EventListener]
        void OnApplicationPaused(UnityApplicationPauseEvent pause)
        {
            // Resuming does not restore a state; the client stays OFFLINE until the server sends a
            // new state packet.
            if (pause.IsPaused)
            {
                this.SetState(Calleza.Enums.GameState.OFFLINE);
            }
        }

		void SetState(Calleza.Enums.GameState newState)
		{
			// Repeated calls with the current state do nothing. For example, a second OFFLINE
			// report neither re-shows the popup nor raises the event.
			if (CurrentState != newState)
			{
				CurrentState = newState;
					
				switch(newState)
				{
                    // OFFLINE leaves the canvas render mode as it was.
                    case Calleza.Enums.GameState.OFFLINE:
                            Screen.sleepTimeout = SleepTimeout.NeverSleep;

						MonoSingleton<PopupManager>.Instance.ShowDisconnectionPopup();
						break;
					case Calleza.Enums.GameState.LOBBY:
                            
                            mainCanvas.renderMode = RenderMode.ScreenSpaceCamera;
                            Screen.sleepTimeout = SleepTimeout.SystemSetting;
                        MonoSingleton<PopupManager>.Instance.HideDisconnectionPopup();
						Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.JOINED_LOBBY);
						break;
					case Calleza.Enums.GameState.TABLE:

                            mainCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
                            Screen.sleepTimeout = SleepTimeout.NeverSleep;
                        MonoSingleton<PopupManager>.Instance.HideDisconnectionPopup();
						break;
				}
				
				if(OnGameStateUpdated != null)
				{
					OnGameStateUpdated.Invoke(CurrentState);
				}

				Debug.Log ("Updated game state: " + newState);
			}
		}

        /// <summary>
        /// Only hides the popup. `CurrentState` keeps its value until the server sends a state
        /// packet.
        /// </summary>
        void TryDisableConnectionErrorPopup()
        {
            MonoSingleton<PopupManager>.Instance.HideDisconnectionPopup();
        }


        [PacketListener]
        void OnReceivedGameStateUpdate(SM_GAME_STATE packet)
        {
            
            this.SetState(packet.gameState);

        }

        [EventListener]
        void OnConnectedToMasterServer(EventConnectedToMasterServer evt)
        {
            Debug.Log("conneected to master ");
            TryDisableConnectionErrorPopup();
        }

        [EventListener]
        void OnEventCouldConnectToAuth(EventMasterServerReconnectionGaveUp evt)
        {
            Debug.Log("#popup EventMasterServerReconnectionGaveUp connection gave up");
            OnConnectionGaveUp();
        }

        [EventListener]
        void OnEventCouldConnectToAuth(EventAuthFailed evt)
        {
            Debug.Log("#popup OnEventCouldConnectToAuth connection gave up");
            OnConnectionGaveUp();
        }

        /// <summary>
        /// If the state was not already OFFLINE, `SetState` first shows the disconnection popup.
        /// The can't-connect popup then follows with localized text.
        /// </summary>
        void OnConnectionGaveUp()
        {
            this.SetState(Calleza.Enums.GameState.OFFLINE);
            MonoSingleton<PopupManager>.Instance.ShowCantConnectPopup(LanguageManager.Instance.GetTextValue("GenericPopup_CantConnectMessage"));
        }
                
        [EventListener]
        void OnEventDisconnectedToMasterServer(EventCouldntConnectToMasterServer evt)
        {

            this.SetState(Calleza.Enums.GameState.OFFLINE);
        }

        [EventListener]
        void OnDisconnectedFromMasterServer(EventDisconnectedFromMasterServer evt)
        {
            this.SetState(Calleza.Enums.GameState.OFFLINE);
        }

        /// <summary>
        /// Sets the same mode as entering LOBBY, but leaves the state, popups and event untouched.
        /// </summary>
        public void ChangeCanvasRenderModeToCamera()
        {
            mainCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        }
	}
}
