/*
 * Connects the game client to its master server and keeps that connection in step with login. The
 * constructor builds one protocol, packet factory, packet-received service and socket provider,
 * and shares them with the master connection before it wires up events and packet listeners. A
 * login call goes to AuthServer; when authentication succeeds, the client connects to the host
 * that AuthServer returned. Then SM_MASTER_SERVER_INIT triggers CM_MASTER_AUTH, and the
 * auth-response and connection-closed packets decide whether to log out, log in again or show an
 * error. The disconnection time and the earlier-auth flag are shared state: they decide whether a
 * reconnect within 110 seconds is fast and whether the server is told a game is resuming.
 */
using System;
using Calleza.Enums;
using BranoVex;
using BranoVex.Auth;
using BranoVex.EventDispatcher;
using BranoVex.Network;
using BranoVex.Network.Crypto;
using BranoVex.Network.Event;
using BranoVex.Network.Packets;
using BranoVex.Util;
using UnityEngine;
using Calleza.Packets;
using EatMe.Analytics;
using Toolbox.Util;
using SmartLocalization;
using EatMe.Scripts.Util;
using EatMe.Config;
using EatMe.Util;
using EatMe.Popup;
using BranoVex.Util.TaskManager;
using debug = UnityEngine.Debug;

namespace BranoVex.Network {
    public class Server {

        /// <summary>
        /// Created when the class is first used, so the constructor's wiring and listener
        /// registration run at that moment.
        /// </summary>
        public static  Server INSTANCE = new Server();

        public static CryptContext CryptContext = new CryptContext();
        private MasterServerConnection MasterServerConnection;

        private PacketReceivedService PacketReceivedService;
        /// <summary>
        /// Auth server we use to get authenticated, and the result contains the master servers endpoint.
        /// </summary>
        public AuthServer AuthServer { get; private set; }

        public static bool HasInternetReachability {
            get {
                return Application.internetReachability != NetworkReachability.NotReachable;
            }
        }

        /// <summary>
        /// Counts every SendPacket call, including TS packets and unknown types that are only
        /// logged and never handed to the connection.
        /// </summary>
        public long PacketsSent { get; private set; }
        public long PacketsReceived {
            get {
                return PacketReceivedService.PacketsReceived;
            }
        }

        /// <summary>
        /// An average over the whole run, not a recent rate, truncated to an int: 600 packets after
        /// 300 seconds gives 2.
        /// </summary>
        public int PacketsSentPerSecond {
            get {
                return (int)(PacketsSent / Time.realtimeSinceStartup);
            }
        }

        public int PacketsReceivedPerSecond {
            get {
                return (int)(PacketsReceived / Time.realtimeSinceStartup);
            }
        }

        public long BytesSent {
            get {
                return MasterServerConnection.BytesSent;
            }
        }

        public long BytesReceived {
            get {
                return MasterServerConnection.BytesReceived;
            }
        }

        public int BytesSentPerSecond {
            get {
                return (int)(BytesSent / Time.realtimeSinceStartup);
            }
        }

        public int BytesReceivedPerSecond {
            get {
                return (int)(BytesReceived / Time.realtimeSinceStartup);
            }
        }

        /// <summary>
        /// Invoked from HandleMasterInit after the optional compression request and before
        /// CM_MASTER_AUTH is sent.
        /// </summary>
        public Action OnConnectedToMasterServer;

        /// <summary>
        /// Seconds the local UTC clock is ahead of the server, taken from the last
        /// SM_MASTER_SERVER_INIT; ServerTime subtracts it.
        /// </summary>
        public long ServerTimeDiffInSec;

        /// <summary>
        /// MinValue makes the elapsed time huge until the first disconnection, so neither the fast
        /// reconnect nor resumingGame can apply before then.
        /// </summary>
        private DateTime timeSinceDisconnection = DateTime.MinValue;

        /// <summary>
        /// Set only when the master server answers SUCCESS; it gates the resumingGame flag.
        /// </summary>
        private bool hasAuthedBefore = false;

        /// <summary>
        /// The order matters: the received service must exist before the socket provider and
        /// listener registration use it, and AuthServer and the connection must exist before
        /// RegisterEventListeners subscribes to their events.
        /// </summary>
        public Server() {

            IProtocol protocol = new DefaultProtocol(PacketIdType.SHORT);

            var packetFactory = new Calleza.Packets.EatMePacketFactory();

            packetFactory.protocol = protocol;
            PacketReceivedService = new DefaultPacketReceivedService(packetFactory);
            var socketProvider = new UnitySocketProvider(PacketReceivedService);

            MasterServerConnection = new MasterServerConnection(protocol, packetFactory, socketProvider);

            AuthServer = new AuthServer();

            RegisterEventListeners();

            RegisterPacketListeners(this);

            GlobalEventDispatcher.GED.AddEventListener(this);
        }

        /// <summary>
        /// If ServerTimeDiffInSec is 10 and local UTC is 12:00:10, this returns 12:00:00.
        /// </summary>
        public System.DateTime ServerTime {
            get {
                return System.DateTime.UtcNow.AddSeconds(-ServerTimeDiffInSec);
            }
        }

        /// <summary>
        /// Auto-register instance methods annotated with <see cref="PacketListenerAttribute" /> as packet listeners.
        /// </summary>
        /// <param name="objectInstance">The method owner to register packets for.</param>
        public void RegisterPacketListeners(object objectInstance) {
            PacketReceivedService.RegisterPacketListeners(objectInstance);
        }

        public bool IsConnected() {
            return MasterServerConnection.Connected;
        }

        /// <summary>
        /// Each platform login only starts authentication; the connection itself is made later by
        /// the OnAuthSuccess handler.
        /// </summary>
        public void GameCenterLogin(string accessToken, long friendToJoinId = 0) {
            AuthServer.LoginGameCenter(accessToken, friendToJoinId);
        }

        public void GooglePlayGamesLogin(string accessToken, string userId, long friendToJoinId = 0) {
            AuthServer.LoginGooglePlayGames(accessToken, userId, friendToJoinId);
        }

        public void DeviceLogin(long friendToJoinId = 0) {
            // A disconnection 30 seconds ago with an earlier auth reconnects straight to the
            // stored host without a new login; after 200 seconds a full guest login runs instead.
            if (AuthServer.Authed && (DateTime.Now - timeSinceDisconnection).TotalSeconds < 110d) {
                MasterServerConnection.Connect(AuthServer.HostName, AuthServer.Port, AuthServer.IpAddress);
                BranoVex.Util.Debug.LogWarning("Attempting Fast Reconnection!");
            } else {
                AuthServer.LoginGuest(friendToJoinId);
            }
        }

        public void FBLogin(string fbAuthToken, long friendToJoinId = 0) {
            AuthServer.LoginFacebook(fbAuthToken, friendToJoinId);
        }

        /// <summary>
        /// Packets are routed by type: only MSPacket subclasses reach the master connection, and
        /// everything else is just logged.
        /// </summary>
        public void SendPacket(Packet packet) {
            PacketsSent++;
            if (packet is MSPacket) {
                MasterServerConnection.SendPacket(packet);
            } else if (packet is TSPacket) {
                debug.LogWarning("TS packets not supported");
            } else {
                debug.LogError("Trying to send packet " + packet.GetType() + " which doesn't inherith neither ClientToTablePacket nor ClientToMasterPacket");
            }
        }

        public MasterServerConnection GetMasterServerConnection() {
            return MasterServerConnection;
        }

        /// <summary>
        ///  register any events we need to deal with.
        /// </summary>
        private void RegisterEventListeners() {
            AuthServer.OnUpdateAvailable += () => {
                debug.Log("ED <- EventUpdateAvailable");
                GlobalEventDispatcher.GED.BroadcastEvent(new EventUpdateAvailable());
            };

            AuthServer.OnForceUpdateRequired += () => {
                GlobalEventDispatcher.GED.BroadcastEvent(new EventForceUpdateRequired());
            };

            // Disconnecting first closes any existing connection before connecting to the host,
            // port and IP that this authentication returned.
            AuthServer.OnAuthSuccess += () => {
                MasterServerConnection.Disconnect();

                MasterServerConnection.Connect(AuthServer.HostName, AuthServer.Port, AuthServer.IpAddress);
            };

            AuthServer.OnAuthFailed += OnAuthFailed;

            // Connect results are broadcast through a zero-delay UnityTaskManager task, not
            // inline, unlike the disconnect event below.
            MasterServerConnection.OnConnectedEvent += (connected) => {
                BranoVex.Util.Debug.Log("OnConnectedEvent [Master]: " + connected);
                if (connected)
                    FireAsync(new EventConnectedToMasterServer());
                else
                    FireAsync(new EventCouldntConnectToMasterServer());
            };

            // The timestamp feeds the 110-second checks in DeviceLogin and HandleMasterInit.
            MasterServerConnection.OnDisconnected += () => {
                timeSinceDisconnection = DateTime.Now;
                Fire(new EventDisconnectedFromMasterServer());
            };
        }

        private void OnAuthFailed(string error, string details) {
            GlobalEventDispatcher.GED.BroadcastEvent(new EventAuthFailed(error, details));
        }

        [PacketListener]
        private void HandleMasterInit(SM_MASTER_SERVER_INIT packet) {
            // send the client authentication details.
            BranoVex.Util.Debug.Log("Reconnected, SM_MASTER_SERVER_INIT AccountId: " + AuthServer.AccountId + " AD_ID: " + MonoSingleton<AdjustInitializer>.Instance.AdId);

            // The compression request goes out before the auth packet, so it takes effect before
            // the client authenticates.
            if (MonoSingleton<ConfigService>.Instance.Config.NetworkConfig.StreamCompression) {
                MasterServerConnection.SendPacket(new CM_ENABLE_STREAM_COMPRESSION());
            }

            if (OnConnectedToMasterServer != null) OnConnectedToMasterServer();

            CM_MASTER_AUTH auth = new CM_MASTER_AUTH();

            auth.accountId = AuthServer.AccountId;
            auth.authToken = AuthServer.AuthToken;
            auth.deviceType = GetDeviceType();
            // True only if an earlier SUCCESS was received and the last disconnection was under
            // 110 seconds ago.
            auth.resumingGame = hasAuthedBefore && (DateTime.Now - timeSinceDisconnection).TotalSeconds < 110d;
            auth.adKey = MonoSingleton<AdjustInitializer>.Instance.AdId;
            auth.clientVersion = MonoSingleton<ConfigService>.Instance.Config.AuthConfig.ClientVersion;
            auth.localTime = DateUtil.CurrentLocalEpocTimeMillis();
            auth.removedPushNotificationKey = string.Empty;
            auth.clientCommonVersion = MonoSingleton<ConfigService>.Instance.Config.AuthConfig.ClientCommonVersion;
            auth.source = MonoSingleton<ConfigService>.Instance.Config.AuthConfig.clientSource;
            MasterServerConnection.SendPacket(auth);

            // store the time of the last server init packet. Good place to do stuff that requires server UTC time 
            DateTime utcServerTime = new DateTime(1970, 1, 1).AddMilliseconds(packet.serverTime);
            // packet.serverTime is read as milliseconds since the Unix epoch; the difference is
            // truncated to whole seconds.
            ServerTimeDiffInSec = (long)(DateTime.UtcNow - utcServerTime).TotalSeconds;
        }

        [PacketListener]
        private void HandleMasterAuthResponse(SM_MASTER_AUTH_RESPONSE packet) {
            BranoVex.Util.Debug.Log(string.Format("[SM_MASTER_AUTH_RESPONSE] {0}", packet.authResponse));
            // Any response other than SUCCESS or NOT_ACTIVE blocks reconnection, logs out and
            // shows the response in a popup.
            switch (packet.authResponse) {
                case MasterAuthResponse.SUCCESS:
                    // housekeeping code that needs to run when the initial authentication has gone through successfully

                    MasterServerConnection.OnClientFullyLoaded();
                    // Recorded so that later master inits within 110 seconds of a disconnect
                    // report resumingGame.
                    hasAuthedBefore = true;
                    break;
                case MasterAuthResponse.NOT_ACTIVE:
                    // An inactive account logs out and logs in again at once, without blocking
                    // reconnection.
                    MonoSingleton<LoginService>.Instance.Logout(true);
                    MonoSingleton<LoginService>.Instance.Login();
                    break;
                default:
                    MasterServerConnection.SetReconnectionBlocked(true);
                    MonoSingleton<LoginService>.Instance.Logout(true);
                    MonoSingleton<PopupManager>.Instance.ShowCantConnectPopup(string.Format(LanguageManager.Instance.GetTextValue("GenericPopup_ConnectionClosed"), packet.authResponse));
                    break;
            }
        }

        [PacketListener]
        private void OnConnectionClosed(SM_MASTER_CONNECTION_CLOSED packet) {
            BranoVex.Util.Debug.Log("sm_master_connection_closed:" + packet.reason);
            switch (packet.reason) {
                // These four reasons block automatic reconnection, log out and schedule a new
                // login after a delay of 1000 on the task manager.
                case ConnectionCloseReason.NOT_AUTHED:
                case ConnectionCloseReason.END_OF_HANDLING:
                case ConnectionCloseReason.ERROR:
                case ConnectionCloseReason.ENCRYPTION_ERROR:
                    BranoVex.Util.Debug.Log("#auth Retry login in a bit");
                    MasterServerConnection.SetReconnectionBlocked(true);
                    MonoSingleton<LoginService>.Instance.Logout(true);
                    MonoSingleton<UnityTaskManager>.Instance.AddTask(() => {
                        MonoSingleton<LoginService>.Instance.Login();
                    }, 1000);
                    break;
                // Starts a new login directly, with no logout or reconnection block.
                case ConnectionCloseReason.SOMEBODY_LOGGED_IN_ON_ACC:
                    BranoVex.Util.Debug.LogWarning("Already logged in error!");
                    MonoSingleton<LoginService>.Instance.Login();
                    break;
                default:
                    MasterServerConnection.SetReconnectionBlocked(true);
                    MonoSingleton<LoginService>.Instance.Logout(true);
                    MonoSingleton<PopupManager>.Instance.ShowCantConnectPopup(string.Format(LanguageManager.Instance.GetTextValue("GenericPopup_AuthError"), packet.reason));
                    break;
            }
        }

        /// <summary>
        /// Only the LOGGED_IN state completes loading, and the handler then unsubscribes itself so
        /// it acts once.
        /// </summary>
        private void OnLoggedIn(LoginService.LoginState state) {
            if (state == LoginService.LoginState.LOGGED_IN) {
                BranoVex.Util.Singleton<LoadingController>.Instance.LoadCompleted();
                MonoSingleton<LoginService>.Instance.OnLoginStateUpdated -= OnLoggedIn;
            }
        }

        /// <summary>
        /// Passing false keeps the AuthServer data and only drops the master connection.
        /// </summary>
        public void Disconnect(bool clearAuthData = true) {
            BranoVex.Util.Debug.Log("#auth clearing auth: " + clearAuthData + " and disconnecting!");
            if (clearAuthData) {
                AuthServer.ClearData();
            }
            MasterServerConnection.Disconnect();
        }

        private Calleza.Enums.DeviceType GetDeviceType() {
            if (PlatformHelper.IsAndroidPlayer()) {
                return Calleza.Enums.DeviceType.ANDROID;
            }
            if (PlatformHelper.IsIosPlayer()) {
                return Calleza.Enums.DeviceType.IOS;
            }

            // Platforms other than Android and iOS report ANDROID in the auth packet.
            debug.Log("Unsupported platform - defaulting to android for authenticiation type");
            return Calleza.Enums.DeviceType.ANDROID;
        }

        private void Fire(DispatchedEvent evt) {
            GlobalEventDispatcher.GED.BroadcastEvent(evt);
        }

        private void FireAsync(DispatchedEvent evt) {
            MonoSingleton<UnityTaskManager>.Instance.AddTask(() => {
                GlobalEventDispatcher.GED.BroadcastEvent(evt);
            }, 0);
        }
    }
}
