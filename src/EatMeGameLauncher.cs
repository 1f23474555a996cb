/*
 * Sets up the game's services when this singleton wakes. It reads each service's Instance property
 * in a fixed order and calls ConfigService.Init right after LogsHandler and before the rest. On
 * Start it reports three things to analytics: game start, internet reachability, and whether the
 * host has only IPv6 addresses. It also passes Unity's pause and quit callbacks on to subscribers
 * through two events.
 */
using System;
using System.Linq;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Util;
using BranoVex.Network;
using BranoVex.Network.Packets;
using EatMe.Analytics;
using EatMe.GameData;
using EatMe.GameState;
using EatMe.UI;
using EatMe.Scripts.Util;
using System.Net.Sockets;
using System.Net;
using EatMe.Util;
using EatMe.FishBowl;
using EatMe.FishCollection;
using EatMe.Skills;
using EatMe.Shop;
using EatMe.Leaderboard;
using EatMe.Tutorial;
using EatMe.Mission;
using EatMe.DailyReward;
using EatMe.Config;
using EatMe.Profile;
using EatMe.FriendList;
using EatMe.GameOver;
using EatMe.Popup;
using EatMe.OfflineReward;
using EatMe.Instances;
using EatMe.Character;
using EatMe.Lobby;
using EatMe.Tapjoy;
using EatMe.UI.Announcements;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

public class EatMeGameLauncher : MonoSingleton<EatMeGameLauncher>
{
    /// <summary>
    /// Raised with Unity's pause flag, which is true when the app is paused and false when it
    /// resumes.
    /// </summary>
    public event Action<bool> OnApplicationPausedEvent;
    public event Action OnApplicationQuitEvent;

    protected override void Awake()
    {
        base.Awake();
        
        //enable all-profiling for development
        Profiler.maxNumberOfSamplesPerFrame = -1;
        // Only plain Log messages lose their stack traces; warnings and errors keep their existing
        // setting.
        Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.None);

        //initialize services in the correct order / dependencies
        var logsHandler = LogsHandler.Instance;
        // ConfigService is the one service explicitly initialized here, so it is ready before
        // every service listed below it.
        ConfigService.Instance.Init();
        // Each of these lines is kept for the effect of reading Instance, and their order decides
        // which services exist before later ones are reached.
        var everyplayService = EveryplayService.Instance;
        var playerGameDataService = PlayerGameDataService.Instance;
        var savedDataService = SavedDataService.Instance;
        var analyticsService = AnalyticsService.Instance;
        var gameStateService = GameStateService.Instance;
        var gameService = GameService.Instance;
        var lobbyService = LobbyService.Instance;
        var gameOverService = ServiceGameOver.Instance;
        var skillsService = ServiceSkills.Instance;
        var fishBowlService = FishBowlService.Instance;
        var profileService = ProfileService.Instance;
        var fishCollectionService = FishCollectionService.Instance;
        var loadingController = LoadingController.Instance;
        var tutorialStateService = TutorialStateService.Instance;
        var fishBowlService01 = FishBowlService.Instance;
        var shopService = ShopService.Instance;
        var friendService = FriendService.Instance;
        var leaderboardService = LeaderboardService.Instance;
        var dailyRewardService = DailyRewardService.Instance;
        var missionService = MissionService.Instance;
        var lobbyPopupQueueService = LobbyPopupQueueService.Instance;
        var tapjoyService = TapjoyService.Instance;
        var gameSessionAnalyticsService = GameSessionAnalyticsService.Instance;
        var serviceAnnouncements = ServiceAnnouncements.Instance;
        var offlineRewardService = OfflineRewardService.Instance;
    }

    // Use this for initialization
    void Start ()
	{
        // Start runs after every Awake in the scene, so the services set up above exist by the
        // time these events are sent.
        AnalyticsService.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.GAME_STARTED);
        AnalyticsService.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.CONNECTION_TYPE, Application.internetReachability);

        IPAddress[] ips = Dns.GetHostAddresses(Dns.GetHostName());
        if (ips != null)
        {
            // All returns true on an empty array, so a host with no addresses is reported as IPv6;
            // one IPv6 plus one IPv4 address gives false and InterNetwork is sent.
            bool isAllV6 = ips.All(ip => ip.AddressFamily == AddressFamily.InterNetworkV6);
            AnalyticsService.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.NETWORK_TYPE, 
                (isAllV6) ? AddressFamily.InterNetworkV6: AddressFamily.InterNetwork);
            Debug.Log("Is network IPV6 only? " + isAllV6);
        }
    }

    void OnApplicationQuit()
    {
        // The null check keeps a quit with no subscribers from throwing.
        if (OnApplicationQuitEvent != null) OnApplicationQuitEvent();
    }

    void OnApplicationPause(bool isPaused)
    {
        // Subscribers get Unity's flag unchanged, so they handle both pausing and resuming.
        if (OnApplicationPausedEvent != null) OnApplicationPausedEvent(isPaused);
    }
}
