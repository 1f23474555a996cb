/*
 * Drives the pre-game lobby by reacting to game-state changes. It shows or hides the lobby, sends
 * unfinished tutorials to the tutorial loader, and opens a disconnection popup when offline.
 * Pressing Play goes through OnRequestJoinGame, which may show a poor-connection warning, starts
 * loading, waits until the game world is loaded, then sends either a normal play packet or a
 * play-with-friend packet. Player coin, premium currency and trophy changes are forwarded to the
 * lobby controller, and several server packets arrive through PacketListener methods.
 * OnInitialized must run for any of these listeners and subscriptions to take effect, and it
 * starts with the lobby hidden.
 */
using System;
using UnityEngine;
using BranoVex.Util;
using BranoVex.Network.Packets;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.Analytics;
using SmartLocalization;
using BranoVex.Util.TaskManager;
using EatMe.UI.Loading;
using EatMe.Config;
using EatMe.UI.Lobby_2_0;
using EatMe.GameState;
using EatMe.Movement;
using EatMe.Popup;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.FishCollection;
using BranoVex.Network;
using EatMe.GameData;
using BranoVex.Auth;
using EatMe.Achievement;
using EatMe.FriendList;
using EatMe.UI.Game;
using EatMe.UI.Generic;
using EatMe.FishBowl;
using EatMe.Shop;
using EatMe.UI;
using EatMe.Scripts.GameData;
using EatMe.PingPong;
/// <summary>
/// Service for the main lobby. This is the screen which appears before the game.
/// </summary>
public class LobbyService : Singleton<LobbyService>
{
  #region Variables
  /// <summary>
  /// Last count passed to UpdateFriendsOnlineCount; it is stored and re-raised to subscribers.
  /// </summary>
  private int _onlineFriendsCount;
  #endregion

  #region Properties
  /// <summary>
  /// Event fires when any game settings changes
  /// </summary>
  public event Action<SM_GAME_SETTINGS> OnReceivedGameSettingEvent;

  /// <summary>
  /// Event fires when the online friends count changes
  /// </summary>
  public event Action<int> OnlineFriendsCountUpdated;

  /// <summary>
  /// Key added in PlayerPrefs
  /// </summary>
  private string POOR_CONNECTION_SHOWN_TIME ="PoorConnectionTime";

  /// <summary>
  /// Check if poor connecton Warning shown before 24 Hrs
  /// </summary>
  private bool IsPoorConncetionShownBefore24Hrs
   {
       get{
            // An empty stored value means no warning time was ever recorded, so the warning counts
            // as due.
            if(PlayerPrefs.GetString(POOR_CONNECTION_SHOWN_TIME) == string.Empty)  return true;     

            DateTime shownTime = DateTime.Parse(PlayerPrefs.GetString(POOR_CONNECTION_SHOWN_TIME));
            DateTime now = DateTime.Now;
            
            // Example: a warning shown 25 hours ago gives TotalHours 25, which is over 24, so it
            // is due again; one shown exactly 24 hours ago is not.
            if((now - shownTime).TotalHours > 24){
              
              return true;
            }

            return false;
           
       }
   }
   #endregion

   #region Initialization

  /// <summary>
  /// Registers this object's PacketListener methods with the server and subscribes to state, login
  /// and player-data events; the lobby stays hidden until a LOBBY state arrives.
  /// </summary>
  protected override void OnInitialized()
  {

    Server.INSTANCE.RegisterPacketListeners(this);
    GameStateService.Instance.OnGameStateUpdated += OnGameStateUpdated;
    LoginService.Instance.OnLoginStateUpdated += OnLoginStateUpdated;
    PlayerGameDataService.Instance.OnPlayerCoinUpdated += OnPlayerCoinUpdate;
    PlayerGameDataService.Instance.OnPlayerPremiumCurrencyUpdated += OnPremiumCurrencyUpdated;
    PlayerGameDataService.Instance.OnPlayerTrophiesUpdated += OnTrophiesUpdated;

    ShowLobby(false);
  }

  /// <summary>
  /// Called by GameStateService on every state change, and also directly with LOBBY by
  /// OnTutorialReceivedTutorialBowl.
  /// </summary>
  private void OnGameStateUpdated(GameState gameState)
  {
    UpdateLobbyUI(gameState);
    ReportTapjoyEventInLobby(gameState);
  }

  private void UpdateLobbyUI(GameState gameState)
  {
    switch (gameState)
    {
      case GameState.OFFLINE:
       // Offline opens the generic popup before PopupManager shows the disconnection popup.
       PopupManager.Instance.Open<ControllerPopupGeneric>();
      PopupManager.Instance.ShowDisconnectionPopup();
      break;
      case GameState.LOBBY:
          GameController.Instance.Disable();
          // The lobby is shown only when the tutorial is completed and not being played; otherwise
          // the tutorial is loaded instead.
          if (TutorialStateService.Instance.IsTutorialCompleted && !TutorialStateService.Instance.IsPlayingTutorial)
          {
            // While the tutorial fish-bowl reward is pending, the lobby stays hidden;
            // OnTutorialReceivedTutorialBowl re-runs this path with LOBBY once the reward packet
            // arrives.
            if (!TutorialStateService.Instance.IsWaitingForTutorialFishBowl)
            {
              ShowLobby(true);
              //if there is any popup going on then close it so user can see lobby popup
              LoadingController.Instance.LoadCompleted();
              PopupManager.Instance.Close<ControllerPopupGeneric>();
            }
            else
            {
              BranoVex.Util.Debug.Log("Waiting for tutorial fish bowl packet");
            }
          }
          else
          {
            OnRequestPlayTutorial();
          }
      break;
      // TABLE hides the lobby; states not listed here leave the lobby as it is.
      case GameState.TABLE:
        ShowLobby(false);
      break;
    }
  }

  private void ReportTapjoyEventInLobby(GameState gameState)
  {
  }

    private void OnLoginStateUpdated(LoginService.LoginState state)
    {
    }
   
  #endregion

  #region Requests

  /// <summary>
  /// Called when the Play button is pressed
  /// </summary>
  public void OnRequestJoinGame()
  {
     // The warning time is recorded when the popup opens, and loading continues either way, so the
     // popup does not block joining.
     if(PingPongService .Instance.IsPoorConnection && IsPoorConncetionShownBefore24Hrs) {
        PlayerPrefs.SetString(POOR_CONNECTION_SHOWN_TIME,DateTime.Now.ToString());
        PopupManager.Instance.Open<GenericPopupController>();
        GenericPopupController.Instance.ShowMessage(LanguageManager.Instance.GetTextValue("GenericPopiup_PoorConnectionHeading"),LanguageManager.Instance.GetTextValue("GenericPopiup_PoorConnectionDesc"),LanguageManager.Instance.GetTextValue("Button_Ok"), null);
     }

    LoadingController.Instance.StartLoading();
    if (GameLoader.Instance.GameWorldLoaded)
    {
      SendJoinGameRequest();
    }
    else
    {
      // The repeatable task returns true to keep running; once GameWorldLoaded turns true it sends
      // the join request and returns false so it stops.
      GameLoader.Instance.LoadGameWorld();
      UnityTaskManager.Instance.AddRepetableTask(delegate()
      {
        bool gameWorldIsLoaded = GameLoader.Instance.GameWorldLoaded;
        if (gameWorldIsLoaded)
        {
          SendJoinGameRequest();
        }
        return !gameWorldIsLoaded;
      }, 100);
    }
  }

  private void SendJoinGameRequest()
  {
    // A non-zero FriendToJoinId selects the play-with-friend packet; zero selects a normal play
    // packet.
    long friendId = Server.INSTANCE.AuthServer.FriendToJoinId;
    AnalyticsService.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.FISH_BOWL_COUNT_ON_GAME_START, FishBowlService.Instance.FishBowlCount());
    AnalyticsService.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.START_GAME_WITH_FISH, FishCollectionService.Instance.GetSelectedFish().Name);
    SendablePacket packet;
    if (friendId == 0)
    {
      // freshWorld is set when there is at least one pending friend request.
      packet = new CM_PLAY
      {
        freshWorld = FriendService.Instance.FriendRequests.Length > 0,
        alwaysMove = ConfigService.Instance.GetConfigBool(ConfigNames.DEFAULT_ALWAYS_MOVE),
        isJoystick = ConfigService.Instance.GetConfigEnum<MovementType>(ConfigNames.DEFAULT_CONTROLS) == MovementType.JOYSTICK,
      };
      AnalyticsService.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.REQUEST_JOIN_GAME, GameDataContainer.PlayerData.coin);
    }
    else
    {
      packet = new CM_PLAY_WITH_FRIEND
      {
        alwaysMove = ConfigService.Instance.GetConfigBool(ConfigNames.DEFAULT_ALWAYS_MOVE),
        isJoystick = ConfigService.Instance.GetConfigEnum<MovementType>(ConfigNames.DEFAULT_CONTROLS) == MovementType.JOYSTICK,        
        friendToJoinId = Server.INSTANCE.AuthServer.FriendToJoinId
      };
      // The friend id is cleared after being copied into the packet, so the next Play press sends
      // a normal play packet.
      Server.INSTANCE.AuthServer.FriendToJoinId = 0;
      AnalyticsService.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.AUTO_PLAY_WITH_FRIEND);
    }
    // Queued friend invitations are fired before the play packet is sent.
    FriendService.Instance.FireQueuedFriendInvitations();
    Server.INSTANCE.SendPacket(packet);
    AchievementService.Instance.ResetCounters();

    // Once the lobby tutorial has reached FIRST_GAME_LOADING, the regular battle counter is
    // incremented, otherwise the tutorial counter is; example: BATTLE_COUNT 4 becomes 5.
    if (TutorialStateService.Instance.currentLobbyTutorialState >= LobbyTutorialState.FIRST_GAME_LOADING) {
      int battleCount = ConfigService.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT);
      ConfigService.Instance.SetPlayerPref(ConfigNames.BATTLE_COUNT,battleCount + 1);
    }else{
      int battleCount = ConfigService.Instance.GetConfigInt(ConfigNames.TUTORIAL_BATTLE_COUNT);
      ConfigService.Instance.SetPlayerPref(ConfigNames.TUTORIAL_BATTLE_COUNT,battleCount + 1);
    }

    // Every new game clears the stored tournament ranking and switches tournament mode off.
    ConfigService.Instance.DeletePlayerPref(ConfigNames.TOURNAMENT_LAST_RANKING);
    ConfigService.Instance.SetPlayerPref(ConfigNames.BATTLE_TOURAMENT_MODE, false);
  }


    private void ShowLobby(bool show)
  {
    LobbyController.Instance.ShowLobby(show);
   
  }
  #endregion


  /// <summary>
  /// Called when the coins of the player update on playerdata service
  /// </summary>
  private void OnPlayerCoinUpdate()
  {
    // Reads the value from GameDataContainer rather than an event argument, as do the premium
    // currency and trophy handlers below.
    LobbyController.Instance.UpdatePlayerCoin(GameDataContainer.PlayerData.coin);
  }
    private void OnPremiumCurrencyUpdated()
    {
        LobbyController.Instance.UpdatePremiumCurrency(GameDataContainer.PlayerData.PremiumCurrency);
    }

    private void OnTrophiesUpdated()
    {
        LobbyController.Instance.UpdateTrophies(GameDataContainer.PlayerData.PlayerStats.trophies);
    }
  #region Packets

  [PacketListener]
  private void OnTutorialReceivedTutorialBowl(SM_TUTORIAL_REWARD reward)
  {
    // Reward packets are ignored unless the tutorial is waiting for the fish bowl.
    if (TutorialStateService.Instance.IsWaitingForTutorialFishBowl)
    {
      TutorialStateService.Instance.OnReceiveTutorialReward(reward);
      OnGameStateUpdated(GameState.LOBBY);
    }
  }

  //this packet is trigger once network service gets connected to server
  [PacketListener]
  private void OnReceiveAuthResponse(SM_MASTER_AUTH_RESPONSE packet)
  {
        //user directly coming in lobby state without joinining a table...
        if (GameState.LOBBY == GameStateService.Instance.CurrentState && Server.INSTANCE.AuthServer.FriendToJoinId > 0)
        {
          // A pending friend join reported while already in the lobby starts the same path as the
          // Play button, including the poor-connection check.
          OnRequestJoinGame();
        }
  }


  [PacketListener]
  private void OnDoubleCoinDayDataReceived(SM_DOUBLE_COIN_DAY_STATE packet)
  {
    LobbyController.Instance.SetDoubleCoinDayState(packet.on);
  }

  [PacketListener]
  private void OnReceiveGameSettings(SM_GAME_SETTINGS packet)
    {
      // Raised only when at least one handler is subscribed; the packet is passed on as received.
      if (OnReceivedGameSettingEvent != null)
      {
        OnReceivedGameSettingEvent(packet);
      }
    }
  #endregion

  /// <summary>
  /// Hides the lobby before loading the tutorial; UpdateLobbyUI calls this for a LOBBY state while
  /// the tutorial is unfinished or being played.
  /// </summary>
  public void OnRequestPlayTutorial()
  {
    ShowLobby(false);
    GameLoader.Instance.LoadTutorial();
  }

  /// <summary>
  /// Stores the count and notifies subscribers even when the value has not changed.
  /// </summary>
  public void UpdateFriendsOnlineCount(int count)
  {
    _onlineFriendsCount = count;
    if (OnlineFriendsCountUpdated != null)
    {
      OnlineFriendsCountUpdated(_onlineFriendsCount);
    }
  }

  /// <summary>
  /// Show a particular page in lobby, used for outside communication
  /// </summary>
  public void ShowPage(PageType page)
  {
    LobbyController.Instance.ChangePageFromOutside(page);
  }
    public void OnRequestShowLobby()
    {
        // Loading is started and completed within the same call, around showing the lobby.
        LoadingController.Instance.StartLoading();
        ShowLobby(true);
        LoadingController.Instance.LoadCompleted();

    }
}
