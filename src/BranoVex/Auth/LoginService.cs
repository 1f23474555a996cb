/*
 * Drives the player's sign-in: on start it restores the last login type from PlayerPrefs, creates
 * the Google Play Games social service and initializes the Facebook SDK. Login either
 * authenticates straight with the game server using the device id, or first signs into the social
 * service, fetches a server auth code and authenticates with that. A failed social sign-in or an
 * empty auth code falls back to device login, and that choice is saved for the next launch.
 * Progress is published through CurrentLoginState and OnLoginStateUpdated, while the server
 * handshake itself is left to a subclass via AttemptToAuthenticate. Facebook linking is separate
 * from login: it reports the Facebook user id to the server and sends invites, and leaderboard,
 * achievement and friend calls are forwarded to the social service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EatMe.Achievement;
using EatMe.Analytics;
using EatMe.Popup;
using EatMe.Scripts.Util;
using EatMe.Util;
using Facebook.Unity;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Auth.SocialAPI;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using SmartLocalization;
using Debug = BranoVex.Util.Debug;

namespace BranoVex.Auth
{
    /// <summary>
    /// Abstract singleton; a concrete subclass supplies AttemptToAuthenticate, and if it overrides
    /// Start it has to call base.Start or none of the setup below happens.
    /// </summary>
    public abstract class LoginService : MonoSingleton<LoginService>
    {

		/// <summary>
		/// States reported through OnLoginStateUpdated; LOGIN_CANCELED is reached only via
		/// LoginCanceledByUser.
		/// </summary>
		public enum LoginState
		{
			LOGGED_OUT,
			LOGGING_INTO_SOCIAL_SERVICE,
			AUTHENTICATING_WITH_SERVER,
			LOGGED_IN,
			LOGIN_FAILED,
			LOGIN_CANCELED,
		}
	    public long FriendToJoinId { get; set; }
        public LoginState CurrentLoginState { get; private set; }

        protected enum LoginType
        {
            DEVICE,
            GOOGLE_PLAY_GAMES,
			GAME_CENTER
        }

        public event Action<LoginState> OnLoginStateUpdated;

        /// <summary>
        /// PlayerPrefs key holding LastLoginType as its enum name, read back by LoadLastLogin so
        /// the next launch takes the same login route.
        /// </summary>
        private const string LAST_LOGIN_TYPE_KEY = "LAST_LOGIN_TYPE";
        /// <summary>
        /// PlayerPrefs flag set to 1 once a Facebook id has been sent to the server.
        /// </summary>
        private const string LOGGED_INTO_FB = "HAS_LOGGED_INTO_FB";

        private LoginType LastLoginType;

		private ISocialService socialService;
		/// <summary>
		/// Read permissions requested by ConnectToFacebook; being public, it can be changed before
		/// connecting.
		/// </summary>
		public string [] FacebookLoginScope = { "email", "user_friends", "public_profile" };

		public event Action<List<FriendData>> OnSocialFriendListReceived;
		public event Action<List<IAchievement>> OnAchievementDataReceived;
		public event Action OnConnectedToSocialNetwork;
   
        /// <summary>
        /// False until a social service exists and reports itself signed in.
        /// </summary>
        public bool IsLoggedInToSocialService { get { return socialService != null && socialService.Authenticated; } }
        public string DefaultPlayerName { get { return (socialService != null ? socialService.DefaultPlayerName : string.Empty); } }
		public long PlayerId { get; private set; }
        protected LoginService()
        {
        }

        /// <summary>
        /// For device login the second argument is the device id; for social login it is the server
        /// auth code, and userId carries the social user id.
        /// </summary>
        protected abstract void AttemptToAuthenticate(LoginType device, string uniqueIdUserId, string userId = "");

        /// <summary>
        /// The initial LOGGED_OUT state is assigned directly rather than through
        /// UpdateLoginCurrentState, so listeners get no event for it. The master-server hooks show
        /// the disconnection popup both when the link drops and when it comes back.
        /// </summary>
        protected virtual void Start()
        {
            LoadLastLogin();
            SetupSocialService();
            InitializeFB();
            CurrentLoginState = LoginState.LOGGED_OUT;
            Network.Server.INSTANCE.GetMasterServerConnection().OnJustDisconnectedEvent += OnMasterDisconnected;
			Network.Server.INSTANCE.GetMasterServerConnection().OnReconnectionEvent += OnMasterReconnection;  
        }

        private void InitializeFB()
        {
            // Initialize the Facebook SDK
            if (!FB.IsInitialized)
            {
                // Initialize the Facebook SDK
                Debug.Log("FB Initialize");
                // FB.Init is asynchronous; InitCallback runs only once the SDK has finished
                // starting.
                FB.Init(() =>
                {
                    InitCallback();
                });
            }
        }

        /// <summary>
        /// Only an SDK that is initialized and already holds a session counts as connected, in
        /// which case the Facebook id is sent to the server at once; no login dialog is shown here.
        /// </summary>
        private void InitCallback()
        {
            if (FB.IsInitialized && FB.IsLoggedIn)
            {
                Debug.Log("FB InitCallback");
                UpdateFacebookConnectStatus(true);
            }
            else
            {
                Debug.Log("FB Failed to Initialize the Facebook SDK");
            }
        }

        /// <summary>
        /// Listeners are notified synchronously with the new state, even when it equals the old
        /// one.
        /// </summary>
        private void UpdateLoginCurrentState(LoginState state)
        {
            Debug.Log("Login State update: " + state);
            CurrentLoginState = state;
            if (OnLoginStateUpdated != null)
            {
                OnLoginStateUpdated(state);
            }
        }

        /// <summary>
        /// GPGService is the only implementation constructed, so socialService is set after Start;
        /// friend-list results from it are relayed by OnSocialFriendListLoaded.
        /// </summary>
        private void SetupSocialService()
        {
            socialService = new GPGService();
            
            if (socialService != null)
            {
                socialService.Initialize();
				socialService.OnFriendDataRecieved += OnSocialFriendListLoaded;
            }
        }

        /// <summary>
        /// Keeps the field and PlayerPrefs in step, so a fallback to DEVICE also changes what the
        /// next launch tries.
        /// </summary>
        private void UpdateLastLoginType(LoginType loginType)
        {
            Debug.Log("#auth UpdateLastLoginType to: " + loginType);
            LastLoginType = loginType;
            PlayerPrefs.SetString(LAST_LOGIN_TYPE_KEY, LastLoginType.ToString());
        }

        /// <summary>
        /// Without a saved value the default is DEVICE, so a fresh install logs in by device id
        /// until a social sign-in succeeds.
        /// </summary>
        private void LoadLastLogin()
        {
            if (PlayerPrefs.HasKey(LAST_LOGIN_TYPE_KEY))
            {
                UpdateLastLoginType(EnumUtil.ParseEnum<LoginType>(PlayerPrefs.GetString(LAST_LOGIN_TYPE_KEY)));
            }
            else
            {
                UpdateLastLoginType(LoginType.DEVICE);
            }
        }

        public void LoginCanceledByUser()
        {
            UpdateLoginCurrentState(LoginState.LOGIN_CANCELED);
        }

        /// <summary>
        /// An existing session is torn down first, which also disconnects from the server; then
        /// DEVICE goes straight to the server and any other type goes through the social service
        /// first.
        /// </summary>
        public void Login()
        {
            Debug.Log("#auth Attemping to login with: " + LastLoginType);

            if (CurrentLoginState == LoginState.LOGGED_IN)
            {
                Debug.Log("#auth currently logged in, logging out first");
                Logout();
            }

            if (socialService == null || LastLoginType == LoginType.DEVICE)
            {
                // The state moves to AUTHENTICATING_WITH_SERVER only after the request has been
                // issued.
                AttemptToAuthenticate(LoginType.DEVICE, Server.INSTANCE.AuthServer.GetDeviceId(), string.Empty);
                UpdateLoginCurrentState(LoginState.AUTHENTICATING_WITH_SERVER);
            }
            else
            {
                LoginToSocialPlatform();
            }
        }

        public void LoginToSocialPlatform()
        {
            if (CurrentLoginState == LoginState.LOGGED_IN)
            {
                Debug.Log("#auth LoginToSocialPlatform logout");
                Logout();
            }

            // we need to authenticate with our mobile social service
            if (socialService != null)
            {

                // Skipping AttemptToLogin when already signed in matters, as GPGService throws
                // AlreadyAuthenticatedException in that case.
                if (socialService.Authenticated)
                {
                    Debug.Log("#auth LoginToSocialPlatform already authenticated");
                    OnSuccessfulMobileSocialNetworkConnection();
                }
                else
                {
                    Debug.Log("#auth LoginToSocialPlatform attempting to auth");
                    socialService.AttemptToLogin(success =>
                    {
                        if (success)
                            OnSuccessfulMobileSocialNetworkConnection();
                        else
                        {
                            OnSocialLoginFailed();
                        }
                    });
                }
            }
        }

        /// <summary>
        /// LastLoginType becomes DEVICE and is saved, listeners see LOGIN_FAILED, then Login runs
        /// again and, since the type is now DEVICE, authenticates with the device id and moves to
        /// AUTHENTICATING_WITH_SERVER.
        /// </summary>
        private void OnSocialLoginFailed()
        {
            Debug.Log("#auth Failed to authenticate social service: " + CurrentLoginState + ", defaulting to device login");

            UpdateLastLoginType(LoginType.DEVICE);
            UpdateLoginCurrentState(LoginState.LOGIN_FAILED);
            Login();
        }

        /// <summary>
        /// Login restarts only from LOGGED_OUT or LOGIN_FAILED; in every case the disconnection
        /// popup is then shown and master-server reconnection is unblocked.
        /// </summary>
        public void RetryLogin()
        {
            if (CurrentLoginState == LoginState.LOGGED_OUT || CurrentLoginState == LoginState.LOGIN_FAILED)
            {
                Login();
            }

            PopupManager.Instance.ShowDisconnectionPopup();
            Server.INSTANCE.GetMasterServerConnection().SetReconnectionBlocked(false);
        }

		public void LogoutSocialPlatform()
		{
			socialService.SocialLogout ();
		}

        /// <summary>
        /// On Android the type becomes GOOGLE_PLAY_GAMES, on any other platform GAME_CENTER; a
        /// player already logged in under a different type is logged out before the new session
        /// starts. The type is saved before the code request, so a failed code is followed by
        /// OnSocialLoginFailed resetting it to DEVICE.
        /// </summary>
        private void OnSuccessfulMobileSocialNetworkConnection()
        {
            LoginType currentLoginType = (Application.platform == RuntimePlatform.Android ? LoginType.GOOGLE_PLAY_GAMES : LoginType.GAME_CENTER);
            if (CurrentLoginState == LoginState.LOGGED_IN && currentLoginType != LastLoginType)
            {
                Debug.Log("#auth OnSuccessfulMobileSocialNetworkConnection Loggin out of: " + LastLoginType);
                Logout();
            }
            Debug.Log("#auth Successfully logged into " + currentLoginType + ". Now attempting to authenticate with our server...");

            UpdateLastLoginType(currentLoginType);
            socialService.GetServerAuthToken(accessCode =>
            {
                Debug.Log("#auth Google Server auth code :: " + accessCode);
                // A null or empty code counts as a social failure and triggers the device-login
                // fallback.
                if (string.IsNullOrEmpty(accessCode))
                {
                    OnSocialLoginFailed();
                }
                else
                {
					// Achievement loading is started without waiting for it; the handshake then
					// uses the saved type, the code and the social user id, and
					// OnConnectedToSocialNetwork fires after the state change.
					socialService.GetAchievementData();
                    AttemptToAuthenticate(LastLoginType, accessCode, socialService.UserId);
                    UpdateLoginCurrentState(LoginState.AUTHENTICATING_WITH_SERVER);
					if (OnConnectedToSocialNetwork != null)
					{
						OnConnectedToSocialNetwork ();
					}
                }
            });

        }

        public void OnMasterDisconnected()
	    {
		    PopupManager.Instance.ShowDisconnectionPopup();
	    }

	    public void OnMasterReconnection()
	    {
		    PopupManager.Instance.ShowDisconnectionPopup();
	    }

        public void ShowSocialLeaderboard(string leaderboardId)
        {
			if (socialService != null) {
				socialService.ShowLeaderboard (leaderboardId);
			}
        }

        public void GetFriendDataList()
        {
			if (socialService != null) {
				socialService.GetFriendDataList ();
			}
        }

        #region Facebook related

        public bool ConnectedToFacebook { get; private set; }

        /// <summary>
        /// An existing SDK session is reused; otherwise the login dialog asks for
        /// FacebookLoginScope. A cancelled dialog marks the link as not connected, while an error
        /// result only logs a warning and leaves ConnectedToFacebook unchanged.
        /// </summary>
        public void ConnectToFacebook()
        {
            if (FB.IsLoggedIn)
            {
                Debug.Log("FB already connected");
                UpdateFacebookConnectStatus(true);
            }
            else
            {
                Debug.Log("FB LogInWithReadPermissions");
                FB.LogInWithReadPermissions(FacebookLoginScope, delegate(ILoginResult result)
                {
                    if (string.IsNullOrEmpty(result.Error))
                    {
                        Debug.Log("#FB result.cancelled :: " + result.Cancelled);
                        UpdateFacebookConnectStatus(!result.Cancelled);
                    }
                    else
                    {
                        Debug.LogWarningFormat("FB ConnectToFacebook ERROR : {0}", result.Error);
                    }
                });
            }
        }

        /// <summary>
        /// Only the connected case has side effects: with a current access token the Facebook user
        /// id is sent in CM_UPDATE_FACEBOOK_ID, the flag is saved and OnFacebookConnectUpdate(true)
        /// fires. Passing false only clears ConnectedToFacebook and raises no event.
        /// </summary>
        private void UpdateFacebookConnectStatus(bool connected)
        {
            ConnectedToFacebook = connected;

            if (connected)
            {
                if (AccessToken.CurrentAccessToken != null)
                {
                    Debug.Log("### FB CONNECT " + AccessToken.CurrentAccessToken.UserId);
                    Server.INSTANCE.SendPacket(new CM_UPDATE_FACEBOOK_ID()
                    {
                        facebookId = AccessToken.CurrentAccessToken.UserId
                    });

                    PlayerPrefs.SetInt(LOGGED_INTO_FB, 1);

                    if (OnFacebookConnectUpdate != null)
                    {
                        OnFacebookConnectUpdate(connected);
                    }
                }
                else
                {
                    // In this branch nothing is sent or saved, but ConnectedToFacebook has already
                    // been set to true.
                    Debug.LogError("#FB AccessToken is Null when FB connected is true");
                }
            }
        }

        public event Action<bool> OnFacebookConnectUpdate;

        /// <summary>
        /// Does nothing when the SDK has no session; otherwise listeners receive false after the
        /// SDK logout.
        /// </summary>
        public void DisconnectFacebook()
        {
            if (FB.IsLoggedIn)
            {
                FB.LogOut();
                if (OnFacebookConnectUpdate != null)
                {
                    OnFacebookConnectUpdate(false);
                }
            }
        }

        /// <summary>
        /// Opens the app request dialog limited to friends who do not use the app, with at most 25
        /// recipients.
        /// </summary>
        public void SendAppRequestToFbFriends()
        {
            List<object> filters = new List<object> { "app_non_users" };
            FB.AppRequest("Eat me", null, filters, null, 25, "", "", delegate(IAppRequestResult result)
            {
                if (result.ResultDictionary != null)
                {
                    List<string> invitedFbFriendIds = new List<string>();

                    // Every result key containing "to" is treated as a comma-separated id list; a
                    // value of "111,222" adds two ids. Nothing goes to the server or analytics
                    // unless at least one id was collected.
                    foreach (var pair in result.ResultDictionary)
                    {
                        if (!string.IsNullOrEmpty(pair.Key) && pair.Key.Contains("to"))
                        {
                            var fbIds = pair.Value.ToString().Split(',');
                            foreach (var id in fbIds)
                            {
                                invitedFbFriendIds.Add(id);
                            }
                        }
                    }

                    if (invitedFbFriendIds.Count > 0)
                    {
                        Debug.Log("Sending cm_fb_invites_request to: " + invitedFbFriendIds.PrintToString());
                        CM_FB_INVITES_REQUEST invitesRequest = new CM_FB_INVITES_REQUEST()
                        {
                            invitedFbFriendIds = invitedFbFriendIds.ToArray()
                        };
                        Server.INSTANCE.SendPacket(invitesRequest);

                        Singleton<AnalyticsService>.Instance.SendEvent(AnalyticEvent.INVITE_FRIEND_THROUGH_FB, invitedFbFriendIds.Count);
                    }
                }
            });
        }

        /// <summary>
        /// Scores are dropped silently unless the social service is signed in.
        /// </summary>
        public void ReportLeaderboardScore(string leaderboardId, long score)
        {
			if (socialService != null && socialService.Authenticated) {
				socialService.UpdateLeaderboardScore(leaderboardId, score);
			}
        }

        public void ReportFacebookConnectScore(long score)
        {
            if (FB.IsLoggedIn)
            {
            }
        }

        #endregion


		/// <summary>
		/// When not signed in, nothing is reported and callback is not called.
		/// </summary>
		public void ReportProgress(AchievementData aData, double value, Action<bool> callback)
		{
			if (socialService != null && socialService.Authenticated) {
				socialService.ReportProgress(aData, value, callback);
			}
		}

		public void ShowAchievements()
		{
			if (socialService != null)
			{
				socialService.ShowAchievementsUI ();
			}
		}

        /// <summary>
        /// Listeners see LOGGED_OUT before the server connection is dropped; clearAuthData is
        /// passed through to Server.Disconnect.
        /// </summary>
        public void Logout(bool clearAuthData = true)
        {
            UpdateLoginCurrentState(LoginState.LOGGED_OUT);
			Server.INSTANCE.Disconnect(clearAuthData);
    }

		private void OnSocialFriendListLoaded(List<FriendData> socialFriendList)
		{
			Debug.Log("PWF LoginService :: OnSocialFriendListReceived() :: Nos." + socialFriendList.Count);
			OnSocialFriendListReceived(socialFriendList);
		}

		/// <summary>
		/// Reports -1 through callback when not signed in, the same value GPGService gives when it
		/// is not authenticated.
		/// </summary>
		public void GetCompletedAchievementCount(Action<int> callback)
		{
			if (IsLoggedInToSocialService)
			{
				socialService.GetCompletedAchievementCount(callback);
			}
			else
			{
				Debug.Log("[LoginService] Failed to get completed achievement count due to does not login to Social Service");
				callback(-1);
			}
		}

		public void SetFriendToJoin(long friendToJoin)
		{
			FriendToJoinId = friendToJoin;
		}
    }
}
