/*
 * Keeps the player's friend list. Facebook friends fetched through the Graph API and
 * platform-social friends delivered by LoginService are merged into one list. Their social ids are
 * sent to the game server, and the server's status reply is merged back, dropping entries it did
 * not validate. Server packets handled by the [PacketListener] methods then keep online state,
 * game end times, gift needs and new friends current, and each change is pushed to the lobby
 * friends controller and the lobby service. It also tracks incoming friend requests, queued online
 * invitations, offline invitations limited per friend by a 24-hour stamp kept in PlayerPrefs, and
 * incoming game requests that wait until the lobby is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;
using UnityEngine.SocialPlatforms;
using BranoVex.Util;
using EatMe.Scripts.Util;
using BranoVex.Auth;
using Calleza.Packets;
using Calleza.Enums;
using EatMe.Analytics;
using BranoVex.Network;
using BranoVex.Network.Packets;
using EatMe.GameData;
using EatMe.Scripts.GameData;
using EatMe.Config;
using SmartLocalization;
using BranoVex.InAppPurchase;
using Facebook.Unity;
using EatMe.Character;
using EatMe.PingPong;
using EatMe.Profile;
using EatMe.GameOver;
using EatMe.Tutorial;
using EatMe.Movement;
using EatMe.GameState;
using EatMe.UI.Lobby;

namespace EatMe.FriendList
{
	using Debug = BranoVex.Util.Debug;
	using GameState = Calleza.Enums.GameState;

	public class FriendService : Singleton<FriendService>
	{
		/// <summary>
		/// PlayerPrefs key pattern for the last offline invite sent to a friend, formatted with the
		/// friend's player id; for example, friend 42 gives "InviteFriendTime_42", holding DateTime
		/// ticks as a string.
		/// </summary>
		private const String LAST_FRIEND_INVITE_KEY = "InviteFriendTime_{0}";

		// Notify subscribers when friends invite requests list has been updated
		public event System.Action OnFriendRequestListUpdatedEvent;
		// Notify subscriber when there's an received game request (from friends)
		public event System.Action<GameInvitation> OnReceivedGameRequest;


		/// <summary>
		/// One list for every friend source: Facebook entries, social-platform entries and entries
		/// added from server packets. Each entry carries a flag marking whether its social id has
		/// already been sent to the server.
		/// </summary>
		private List<FriendData> friendsList = new List<FriendData>();
		/// <summary>
		/// Display names of friends who joined, consumed one at a time by ShowJoinedFriend.
		/// </summary>
		private Queue<String> newFriendToAnnounceQueue = new Queue<String> ();

		// fb name is from fb sdk. It's used as the player's own name when sending ids to server
		private String fbName;

		/// <summary>
		/// Localized once in OnInitialized.
		/// </summary>
		private String inviteSentString;

		/// <summary>
		/// Receives every filtered friend list, reward value and gift request list this service
		/// produces.
		/// </summary>
		private LobbyFriendsController lobbyFriendsController = new LobbyFriendsController ();

		/// <summary>
		/// Friend invitations received from server
		/// </summary>
		private readonly List<FriendDataBasePD> friendInvitations = new List<FriendDataBasePD>();
		/// <summary>
		/// A HashSet, so queuing the same player id twice still sends it once in
		/// FireQueuedFriendInvitations.
		/// </summary>
		private readonly HashSet<long> queuedInvitedFriends = new HashSet<long>();

		// Game request (usually to play with friends) ID queue
		private Queue<GameInvitation> gameRequests = new Queue<GameInvitation>();

		/// <summary>
		/// Both flags are only ever set to true in this class, by the two list callbacks, and they
		/// gate IsListUpdated.
		/// </summary>
		private bool isFBLoaded = false;
		private bool isSocialLoaded = false;


		// Friend Requests that have been received by the user. Can be confirmed or rejected
		public FriendDataBasePD[] FriendRequests {
			get {
				// ToArray hands out a new array, so callers cannot change the stored request list
				// through it.
				return this.friendInvitations.ToArray();
			}
		}
	
		// Returns the number of friends with online status > 0, that is friends in game or waiting in main menu
		public int OnlineFriendsCount
		{
			get
			{
				// Counts by the Status value, while BroadcastUpdatedFriendsList counts by the
				// Online flag.
				return this.friendsList.Count(x => (x.Status != FriendData.FriendStatus.Offline));
			}
		}

		protected override void OnInitialized()
		{
			// Every social or Facebook connection change re-runs GetOnlineFriendsDetails, which
			// either sends ids at once or starts loading the lists first.
			MonoSingleton<LoginService>.Instance.OnConnectedToSocialNetwork += () => {
				this.lobbyFriendsController.OnSocialConnected (true);
				this.GetOnlineFriendsDetails ();
			};

			MonoSingleton<LoginService>.Instance.OnFacebookConnectUpdate += ( bool connected ) => {
				this.lobbyFriendsController.OnFbConnectedUpdate (connected);
				this.GetOnlineFriendsDetails();
				this.lobbyFriendsController.UpdateGiftProgress();
			};


			MonoSingleton<LoginService>.Instance.OnLoginStateUpdated += this.OnLoginStateUpdated;
			MonoSingleton<LoginService>.Instance.OnSocialFriendListReceived += this.OnSocialFriendDataReceived;

			Singleton<PlayerGameDataService>.Instance.OnPlayerInfoUpdated += this.UpdateFriendReferralCount;

			// Registers this instance for server packets; the methods marked [PacketListener]
			// below are the handlers.
			Server.INSTANCE.RegisterPacketListeners(this);

			// Closing the friend request popup re-raises the list update event, so subscribers
			// refresh after requests were accepted or rejected there.
			PopupController<FriendRequestPopupController>.Instance.OnDisabled += () =>
			{
				if (OnFriendRequestListUpdatedEvent != null)
				{
					OnFriendRequestListUpdatedEvent();
				}
			};

			Singleton<GameOverController>.Instance.OnClosedGameOverEvent += this.OnReturnedToLobby;

			// Reaching the lobby state shows any game requests that were queued while the player
			// was elsewhere.
			Singleton<GameStateService>.Instance.OnGameStateUpdated += OnGameStateUpdated;

			inviteSentString = LanguageManager.Instance.GetTextValue ("Invite_sent");
		}

		void OnGameStateUpdated (GameState newState)
		{
			if (newState == GameState.LOBBY)
			{
				TryShowGameRequest();
			}
		}

		private void UpdateFriendReferralCount()
		{
			// Pushes the referral total together with the configured maximum invite limit, so the
			// controller can show progress against that limit.
			lobbyFriendsController.SetFriendsReferralCount(GameDataContainer.PlayerData.TotalFriendReferrals, MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.MAX_FRIEND_INVITE_LIMIT));
		}

		// Determines if get friends list can be sent
		private Boolean IsListUpdated() {
			// Returns true only when every network the player is logged into has finished loading.
			// Facebook only needs isFBLoaded, the social service only needs isSocialLoaded, and
			// both need both. With neither logged in, it is false.
			Boolean GLogedIn = MonoSingleton<LoginService>.Instance.IsLoggedInToSocialService;
			if (FB.IsLoggedIn == true && GLogedIn == false && isFBLoaded == true)
				return true;
			if (FB.IsLoggedIn == false && GLogedIn == true && isSocialLoaded == true) 
				return true;
			if (FB.IsLoggedIn == true && GLogedIn == true && isFBLoaded == true && isSocialLoaded == true) 
				return true;
			return false;
		}


		private void GetOnlineFriendsDetails() {
			// Can't send ids to server till they are all loaded
			if (IsListUpdated() == true) {
				Debug.Log("PWF====LOBBYCONTROLLER::SendIdsToServer()");
				SendIdsToServer();
			} else {
				Debug.Log("PWF====LOBBYCONTROLLER::GetFriendsList()");
				LoadFriendsList ();
			}
		}


		private void LoadFriendsList() {
			Debug.LogFormat ("PWF==== LoadFriendsList()");
			// Loading FB friend list
			if (FB.IsInitialized == true && FB.IsLoggedIn == true) {
				GetFBFriendsList ();
			}

			// Loading social friend list
			if (MonoSingleton<LoginService>.Instance.IsLoggedInToSocialService == true) {
				GetSocialFriendList ();
			}
		}
		
		// When friends profile is requested
		public void RequestProfileData(long id)
		{
			Singleton<ProfileService>.Instance.RequestProfilePopupInfo(id, true);
		}
		
		// Getting FB friends from server
		public void GetFBFriendsList() {
			// Graph query for the player's own id and name plus each friend's id and first name;
			// the answer goes to OnFBListReceived.
			string query = "me?fields=id,name,friends{first_name}";

			Dictionary<string, string> queryParam = null;
			FB.API(query, HttpMethod.GET, OnFBListReceived, queryParam);
		}

		// Getting social network friends
		public void GetSocialFriendList() {
			MonoSingleton<LoginService>.Instance.GetFriendDataList();
		}

		void OnLoginStateUpdated (LoginService.LoginState state)
		{
			if (state == LoginService.LoginState.LOGIN_CANCELED)
			{
			}
		}


		private void OnFBListReceived(IGraphResult result) {
			// Delete previous FB Friend
			friendsList.RemoveAll(f => (f.Type == FriendData.FriendType.FaceBook));

			IDictionary<string, object> dict = result.ResultDictionary;
			if (!string.IsNullOrEmpty(result.RawResult)) {
				Debug.Log("PWF=======> FB Dict :  ResultRawResult " + result.RawResult.ToString());

				// The player's own Facebook name, later preferred by GetPlayerName as the name
				// sent with ids.
				fbName = ((String)dict ["name"]);

				// Adding FB friends to the list
				object friends;
				if (dict.TryGetValue("friends", out friends))
				{
					// The Graph JSON arrives as nested dictionaries and lists, so friends is cast
					// to a dictionary and its data entry to the friend array.
					List<System.Object> friendList = (List<System.Object>) ((Dictionary<string, object>) friends) ["data"];

					Debug.Log("PWF=======> FB friends.Count : " + friendList.Count);
					for(int i = 0 ; i < friendList.Count ; ++i) {
						Dictionary<string,System.Object> element = (Dictionary<string, object>) friendList [i];
						friendsList.Add( new FriendData {
							SocialNetworkId = ((String)element ["id"]),
							PlayerId = 0,
							Name = ((String)element ["first_name"]),
							Type = FriendData.FriendType.FaceBook,
							Image = null,
							ImageUrl = "http://graph.facebook.com/"+ ((String)element ["id"]) + "/picture?type=square",
							GameCount = 0
						});
						Debug.Log ("PWF " + i + " FB : " + element ["id"] + " == " + element ["first_name"]);
					}
				}
				// The loaded flag is set even when the answer held no friends key. On an empty raw
				// result it stays unset and nothing is sent.
				isFBLoaded = true;
				SendIdsToServer ();
			}
			// Facebook token refresh error is returned as graphResult errors
			else {
				Debug.LogWarning(string.Format("[OnFBListReceived] IGraphResult.RawResult = null, Error : {0}",result.Error));
			}

		}

		// Update the friends list with information coming from social network depending on login type
		public void OnSocialFriendDataReceived(List<FriendData> socialFriendList)
		{
			// Delete previous Social Friend
			friendsList.RemoveAll(f => (f.IsSocialFriendType == true));

			foreach (var friend in socialFriendList)
			{
				friendsList.Add(friend);
			}
			isSocialLoaded = true;
			SendIdsToServer();
		}

		public void RefreshFriendsStatus()
		{
			SendIdsToServer();
		}

		private void SendIdsToServer()
		{
			// Send IDs to server only if there are any new IDs added to friend lists.
			if(friendsList.Any(f => (f.SentToServerForValidation == false)) == true)
			{
				Server.INSTANCE.SendPacket(new CM_PLAYERS_STATUS_EX {
					facebookUserIds = friendsList.Where(f => (f.SentToServerForValidation == false)&& f.Type == FriendData.FriendType.FaceBook).Select(f => f.SocialNetworkId).ToArray(),
					googlePlayUserIds = friendsList.Where(f => (f.SentToServerForValidation == false)&& f.Type == FriendData.FriendType.PlayService).Select(f => f.SocialNetworkId).ToArray(),
					gameCenterUserIds = friendsList.Where(f => (f.SentToServerForValidation == false)&& f.Type == FriendData.FriendType.GameCenter).Select(f => f.SocialNetworkId).ToArray(),
					mySocialServiceName = GetPlayerName(),
				});
				// Marks every entry, not just the three sent types, so the next call sends nothing
				// until a list callback adds fresh entries.
				friendsList.ForEach(f => f.SentToServerForValidation = true);
			}

			Debug.Log("PWF : SendIdsToServer() ======= Count : " + friendsList.Where (f => (f.SentToServerForValidation == false) && f.Type == FriendData.FriendType.FaceBook).Select (f => f.SocialNetworkId).ToArray().Length);
		}


		// Server retuns game status of friends
		[PacketListener]
		private void OnReceivedFriendsData(SM_PLAYERS_STATUS packet)
		{
			Debug.Log("PWF : Server Response COUNTS =======> " + packet.statuses.Length);

			foreach(var player in packet.statuses)
			{
				// A Facebook id is only applied while Facebook is logged in; otherwise the status
				// falls through to the Google Play or Game Center id, and one with none of these
				// is only logged.
				if(!string.IsNullOrEmpty(player.facebookId) && FB.IsLoggedIn == true)
				{
					Debug.Log("PWF : FB id=======> " + player.playerId +" Online "+ player.online);
					ApplyFriendsServerInfo(player, player.facebookId);
				}
				else if(!string.IsNullOrEmpty(player.googlePlayId))
				{
					Debug.Log("PWF : GOOGLE id=======> " + player.playerId +" Online "+ player.online);
					ApplyFriendsServerInfo(player, player.googlePlayId);
				}
				else if(!string.IsNullOrEmpty(player.gameCenterId))
				{
					ApplyFriendsServerInfo(player, player.gameCenterId);
				}
				else
				{
					Debug.LogWarning("Unhandled friend type on receive friend data!");
				}
			}

			// Entries whose ServerValidatedFriend is false are dropped after the reply is merged,
			// so the list keeps only friends the server knows.
			friendsList.RemoveAll(x => !x.ServerValidatedFriend);

			LoadFriendsProfiles();
			BroadcastUpdatedFriendsList();
		}

		private void BroadcastUpdatedFriendsList()
		{
            Debug.Log ("#PWF Friends list count: " + friendsList.Count + " count? : "+ friendsList.Where(f => (f.ServerValidatedFriend == true)).Count());

			// The view gets only server-validated entries, while the online count comes from the
			// Online flag of every entry.
			lobbyFriendsController.UpdateFriendsList(friendsList.Where(f => (f.ServerValidatedFriend == true)).ToList());

			// Friends who are online
			Singleton<LobbyService>.Instance.UpdateFriendsOnlineCount(friendsList.Count(f => (f.Online == true)));
		}


		// Check profile pictures for friends
		private void LoadFriendsProfiles() {
			// Only social-type ids are passed to Social.LoadUsers; the callback just logs how many
			// profiles came back.
			var friends = friendsList.Where(f => f.IsSocialFriendType == true);
			if(friends.Any())
			{
				Debug.Log ("#PWF loading profiles for Friends: " + friends.Count());
				Social.LoadUsers(friends.Select(friend => friend.SocialNetworkId).ToArray(), 
				                 (profiles) => {
					Debug.Log ("#PWF Friends profiles loaded: " + profiles.Count());
				});
			}
			else {
				Debug.Log ("#PWF not loading profiles for friends as list is either null or empty");
			}
		}
		
		private void ApplyFriendsServerInfo(PlayerStatusPD player, string id) {
			// Find the corresponding friend in the list
			var current = friendsList.FirstOrDefault(x => x.SocialNetworkId == id);
			// Apply status changes
			if(current != null)
			{
                current.PlayerId = player.playerId;
				current.Online = player.online;
				current.PlayerStats = player.stats;
				// Reads the PlayerPrefs stamp, so a friend invited within the last day stays
				// flagged across restarts.
				current.HasNotifiedInLast24h = HasInvitedFriendInLast24h(player.playerId);
				Debug.Log ("Adding player status: " + player.playerId + " status " + current.Online);
			}
			else
			{
				Debug.Log("#PWF friend not found in the list, FB: " + player.facebookId + " GC: "+ player.gameCenterId + " GPG: "+ player.googlePlayId + " playerID:" + player.playerId);
			}
		}

		private void ApplyNewFriendsServerInfo(FriendPD friendData)
		{
			// Find the corresponding friend in the list
			var current = friendsList.FirstOrDefault(x => x.SocialNetworkId == friendData.facebookId);
			// Apply status changes
			if(current != null)
			{
				Debug.Log("Player in game end time :" + current.timeRemainInSec);
				Debug.LogWarningFormat("==== ApplyNewFriendsServerInfo | f.PlayerInfo = {0}",current.PlayerInfo);
			}
			else
			{
				current = new FriendData();
				friendsList.Add(current);
				Debug.LogWarningFormat("#PWF friend not found in the list, socialId: " + friendData.facebookId + " playerID:" + friendData.id);
			}
            current.PlayerId = friendData.id;
            current.Online = friendData.online;
            current.endTimeStamp = GetEndGameTimeStamp(friendData.gameEndSecLeft);
            current.PlayerInfo = friendData.publicInfo;
            current.PlayerStats = friendData.stats;
            current.Name = friendData.displayName;
            current.Karma = friendData.publicInfo.karma;
		}

		private DateTime GetEndGameTimeStamp(int timeLeftSec)
		{
			// Any value from 0 up gives a local end time. For example, 30 seconds left with a 120
			// ms average ping gives now plus 29.88 seconds; a negative value gives
			// DateTime.MinValue.
			if(timeLeftSec > -1f)
			{
				// -AvgPingMs because the server time is a bit off
                return DateTime.Now.AddSeconds(timeLeftSec).AddMilliseconds(
					-MonoSingleton<PingPongService>.Instance.AvgPingMs);
			}
			return DateTime.MinValue;
		}

		[PacketListener]
		private void OnReceivedFBConnectBonus(SM_FB_CONNECT_REWARD packet)
		{
			// Only logs the configured Facebook connect bonus to analytics; no balance is changed
			// here.
			Singleton<AnalyticsService>.Instance.LogIncreaseCoins(MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.FB_CONNECT_BONUS), AcquireItemSource.FACBEOOK_CONNECT.ToString(), "DEFAULT");
		}

		[PacketListener]
		private void OnReceivedInviteResponse (SM_FB_INVITE_RESPONSE response)
		{
			// Logs the invite reward and refreshes the referral count shown in the lobby.
			Singleton<AnalyticsService>.Instance.LogIncreaseCoins(response.chipsReward, AcquireItemSource.FRIEND_INVITE.ToString(), "DEFAULT");
			UpdateFriendReferralCount();
		}

		[PacketListener]
		private void OnRecieveFriendJoinData(SM_FRIEND_INFO packet)
		{
			Debug.LogWarningFormat("==== OnRecieveFriendJoinData | {0}", packet.friendsList.Length);
			foreach(var friendInfo in packet.friendsList)
			{
				Debug.LogWarningFormat("==== OnRecieveFriendJoinData Player | {0}",friendInfo.displayName);
				// Friends are matched by player id. Unknown ones go to ApplyNewFriendsServerInfo,
				// which tries the Facebook id or creates an entry, and known ones are queued for a
				// join announcement before being updated.
				var current = friendsList.FirstOrDefault(x => x.PlayerId == friendInfo.id);
				if(current == null)
				{
					Debug.LogWarningFormat("==== OnRecieveFriendJoinData | {0} ApplyNewFriendsServerInfo", packet.friendsList.Length);
					ApplyNewFriendsServerInfo(friendInfo);
				}
				else
				{
					newFriendToAnnounceQueue.Enqueue (friendInfo.displayName);
					
					Debug.LogWarningFormat("==== OnRecieveFriendJoinData  | {0} Creting data for list", friendInfo.id);
					current.PlayerId = friendInfo.id;
					current.Name = friendInfo.displayName;
					current.Online = friendInfo.online;
					current.endTimeStamp = GetEndGameTimeStamp(friendInfo.gameEndSecLeft);
					current.PlayerInfo = friendInfo.publicInfo;
					current.PlayerStats = friendInfo.stats;
					current.Karma = friendInfo.publicInfo.karma;
					Debug.Log("Player in game end time :" + current.timeRemainInSec);
				}

			}

			// The announcement check runs after the whole packet is merged, and one broadcast
			// covers all changes.
			CheckForJoinedFriend ();
			BroadcastUpdatedFriendsList();
		}

		[PacketListener]
		private void OnReceiveNewFriend (SM_NEW_FRIEND_DATA packet) {
			Debug.LogWarningFormat("==== OnReceiveNewFriend | {0}",packet.friendData.id);

			// Matches by player id and creates an entry when none exists, then overwrites the
			// server fields and broadcasts.
			var current = friendsList.FirstOrDefault(x => x.PlayerId == packet.friendData.id);
			if(current == null)
			{
				current = new FriendData();
				friendsList.Add(current);
			}

            current.PlayerId = packet.friendData.id;
            current.Name = packet.friendData.displayName;
			current.Online = packet.friendData.online;
			current.endTimeStamp = GetEndGameTimeStamp(packet.friendData.gameEndSecLeft);
			current.PlayerInfo = packet.friendData.publicInfo;
			current.PlayerStats = packet.friendData.stats;
			BroadcastUpdatedFriendsList();
		}

		private void ShowJoinedFriend()
		{
			PopupController<GenericPopupController>.Instance.ShowQuestion(
                LanguageManager.Instance.GetTextValue ("Generic_FriendJoinTitle"),
                String.Format(LanguageManager.Instance.GetTextValue ("Generic_FriendJoinMessage"), newFriendToAnnounceQueue.Dequeue()),
                LanguageManager.Instance.GetTextValue ("Generic_FriendJoinButton"),
				LanguageManager.Instance.GetTextValue ("Default_Cancel"),
				() =>
				{
					Singleton<LobbyService>.Instance.ShowPage(PageType.FRIENDS);
				},
				CheckForJoinedFriend
			);
		}

        private void CheckForJoinedFriend()
        {
			if (newFriendToAnnounceQueue.Count > 0 && Singleton<GameStateService>.Instance.CurrentState == GameState.LOBBY )
			{
			}
			else if (Singleton<GameStateService>.Instance.CurrentState == GameState.TABLE &&
				MonoSingleton<CharacterManager>.Instance.MyCharacterController == null
			)
			{
			}

        }

		private string GetPlayerName()
		{
			Debug.Log("PWF :GetPlayerName() ======= FB NAME : " + fbName + " GOOGLE NAME : " + Social.localUser.userName);
			// Name fallback chain: Facebook name, then the platform's local user name, then the
			// stored player name.
			string name = !string.IsNullOrEmpty(fbName) ? fbName : Social.localUser.userName;
			name = !string.IsNullOrEmpty(name) ? name : GameDataContainer.PlayerData.Name;
			Debug.Log("PWF :GetPlayerName() ======= SOCIAL NAME : " + name);
			return name;
		}


		public void RegisterLobbyView(ILobbyFriendsView view)
		{
			lobbyFriendsController.RegisterView (view);
		}

		public void RequestToJoinFriend(long friendId)
		{
            // The join request carries the default always-move and control settings from config,
            // not a per-player choice.
            Server.INSTANCE.SendPacket(new CM_PLAY_WITH_FRIEND
            {
				alwaysMove = MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.DEFAULT_ALWAYS_MOVE),
				isJoystick = MonoSingleton<ConfigService>.Instance.GetConfigEnum<MovementType>(ConfigNames.DEFAULT_CONTROLS) == MovementType.JOYSTICK,
                friendToJoinId = friendId
			});
		}

		public void SendFriendNotification(params long[] friendIds)
		{
			Debug.Log("Sending friend invite to server to friend count " + friendIds.Length);
			foreach (long friendId in friendIds)
			{
				// Each id is looked up in friendsList, flagged as notified, and stamped in
				// PlayerPrefs before one packet carries all the ids.
				FriendData friend = friendsList.Find(f0 => f0.PlayerId == friendId);
				friend.HasNotifiedInLast24h = true;
				UpdateInviteTime(friendId);
			}

			Server.INSTANCE.SendPacket(new CM_INVITE_OFFLINE
            {
				friendsToInvite = friendIds
			});

            BroadcastUpdatedFriendsList();

			Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.INVITE_FRIEND_TO_PLAY, friendIds.Length);
		}

		public void SendAllFriendsNotifications()
		{
			// Invites every server-validated friend not notified within the last day.
			SendFriendNotification(this.friendsList.Where(f => (f.ServerValidatedFriend == true && f.HasNotifiedInLast24h == false)).Select(f => f.PlayerId).ToArray());
		}

		public FriendData[] GetFriends()
		{
			return friendsList.Where (f => f.ServerValidatedFriend == true).ToArray ();
		}

		public void UpdateFBInviteRewardAmmount(int inviteCoin, int inviteShell,  int referralCoin, int referralShell)
		{
			// A coin amount of 0 means the reward is in shells. For example, (0, 5) is shown as 5
			// SHELLS and (100, 5) as 100 CHIPS.
			lobbyFriendsController.UpdateFBInviteReward(inviteCoin == 0 ? inviteShell : inviteCoin, inviteCoin == 0 ? CurrencyType.SHELLS : CurrencyType.CHIPS );
			lobbyFriendsController.UpdateFBReferralReward(referralCoin == 0 ? referralShell : referralCoin, referralCoin == 0 ? CurrencyType.SHELLS : CurrencyType.CHIPS);
		}

		public void SendFriendInvitationResponse(long inviterId, bool accept)
		{
            Server.INSTANCE.SendPacket(new CM_FRIEND_INVITATION_RESPONSE
            {
                inviterId = inviterId,
                accept = accept
            });
		    // The request is removed locally as soon as the response is sent, without waiting for
		    // a server reply.
		    friendInvitations.RemoveAll(f => f.id == inviterId);
		}

	    [PacketListener]
		private void OnReceiveFriendInvitation (SM_FRIEND_INVITATION friendInvitation)
		{
			// Appended as received; subscribers are told right away.
			friendInvitations.Add(friendInvitation.inviterData);

			if (OnFriendRequestListUpdatedEvent != null)
			{
				OnFriendRequestListUpdatedEvent();
			}
		}

		[PacketListener]
		private void OnRecievePendingInvitations(SM_FRIEND_PENDING_REQUESTS pendingRequests)
		{
			// Replaces the whole request list, and the event fires only when at least one request
			// is pending.
			friendInvitations.Clear();
			friendInvitations.AddRange(pendingRequests.pendingRequests);
			Debug.Log("Received friend requests: " + friendInvitations.Count);

			if (OnFriendRequestListUpdatedEvent != null && friendInvitations.Count > 0)
			{
				OnFriendRequestListUpdatedEvent();
			}
		}

		private bool HasInvitedFriendInLast24h(long friendId)
		{
			var lastInviteTimeStamp = PlayerPrefs.GetString(string.Format(LAST_FRIEND_INVITE_KEY, friendId), string.Empty);
			if (!string.IsNullOrEmpty(lastInviteTimeStamp))
			{
				// The stored value is DateTime ticks from UpdateInviteTime; a gap of at most 1.0
				// days counts as invited.
				var timeSpan = DateTime.Now - new System.DateTime(Int64.Parse(lastInviteTimeStamp));

				return timeSpan.TotalDays <= 1;
			}

			return false;
		}

		private void UpdateInviteTime(long friendId)
		{
			// Stores local time ticks as a string, read back by HasInvitedFriendInLast24h.
			PlayerPrefs.SetString(string.Format(LAST_FRIEND_INVITE_KEY, friendId), System.DateTime.Now.Ticks.ToString());
		}

		/// <summary>
		/// Set by OnReceiveGameOverStats at the end of each match and read when the game over
		/// screen closes.
		/// </summary>
		private IPotentialFriendData lastGameRandomFriendToInvite;
		private void OnReturnedToLobby()
		{
			// The invite popup is only considered after the lobby tutorial and at least 10 games
			// played, and only when the last match left a candidate.
			if (Singleton<TutorialStateService>.Instance.IsLobbyTutorialCompleted
				&& GameDataContainer.PlayerData.PlayerStats.gamesPlayed >= 10)
            {
				// The roll is 0 to 999. The configured chance is a percentage, scaled by 1000/100;
				// for example, 25 becomes 250, so rolls 0 to 249 (25%) show the popup. A separate
				// chance key applies when the friend list is empty.
				int roll = UnityEngine.Random.Range(0, 1000);
				if (lastGameRandomFriendToInvite != null)
				{
					if (roll < MonoSingleton<ConfigService>.Instance.GetConfigInt(friendsList.Count > 0 ? ConfigNames.INVITE_FRIEND_POPUP_CHANCE : ConfigNames.INVITE_FRIEND_WITH_NO_FRIENDS_CHANCE) * 1000 / 100)
					{
						PopupController<PostBattleInvitePopupController>.Instance.Show(lastGameRandomFriendToInvite);
					}
				}
			}
		}

        [PacketListener]
        private void OnReceiveGameOverStats(SM_DEATH_MATCH_END gameOver)
        {
			// Candidates are the match's human players who are not already in friendsList and are
			// not the player.
			var potentialFriends = gameOver.result.Where(r => (!r.isBot && !friendsList.Exists(f => f.PlayerId == r.ownerId) && r.ownerId != GameDataContainer.PlayerData.PlayerId)).ToArray();

			int randomIndex = UnityEngine.Random.Range(0, potentialFriends.Length - 1); // -1 to reserve the last slot
			// With no candidates, Range(0, -1) returns 0, which fails the length check and clears
			// the candidate.
			if (randomIndex >= 0 && randomIndex < potentialFriends.Length)
			{
				lastGameRandomFriendToInvite = potentialFriends[randomIndex];
			}
			else
			{
				lastGameRandomFriendToInvite = null; // no one of this game: an earlier game's player may be a friend now
				Debug.Log("failed to assign lastGameRandomFriendToInvite, potentialFriends.Length = 0");
			}
        }

        public void SendFriendInvitation(long invitedId)
        {
            Server.INSTANCE.SendPacket(new CM_SEND_FRIEND_INVITATION()
            {
                invitedId = invitedId
            });
        }

        public void QueueToInviteFriend(long friendId)
        {
			Debug.LogWarningFormat("==== QueueToInviteFriend | {0}", friendId);
			// The friend is marked pending in the list and broadcast, so the view can show the
			// queued state until FireQueuedFriendInvitations sends it.
			queuedInvitedFriends.Add(friendId);
			friendsList.Find(f => f.PlayerId == friendId).PendingInvite = true;
			BroadcastUpdatedFriendsList();
        }

        public void FireQueuedFriendInvitations()
        {
            if (queuedInvitedFriends.Count > 0)
            {
				Debug.LogWarningFormat("==== FireQueuedFriendInvitations | queuedInvitedFriends.Count : {0} ====", queuedInvitedFriends.Count);
				// All queued ids go in one packet; their pending flags are then cleared and the
				// set is emptied, so a second call sends nothing.
				Server.INSTANCE.SendPacket(new CM_INVITE_ONLINE()
                {
					friendsToInvite = queuedInvitedFriends.ToArray()
				});

				foreach (var inviteId in queuedInvitedFriends)
				{
					friendsList.Find(f => f.PlayerId == inviteId).PendingInvite = false;
				}
				queuedInvitedFriends.Clear ();
				BroadcastUpdatedFriendsList();
			}

			else
			{
				Debug.LogWarningFormat("==== FireQueuedFriendInvitations | Nothing to fire");
			}
		}

        [PacketListener]
        private void OnReceiveGameRequest(SM_INVITE_ONLINE invitation)
        {
			Debug.LogWarningFormat("==== OnReceiveGameRequest | SM_INVITE_ONLINE from {0} ====", invitation.playerId);
			var inviter = friendsList.Find(f => f.PlayerId == invitation.playerId);
			// Each request expires 20 seconds after it arrives locally; the inviter name is empty
			// when the sender is not in friendsList.
			gameRequests.Enqueue(new GameInvitation(invitation.playerId, inviter != null ? inviter.Name : string.Empty, System.DateTime.Now.AddSeconds(20)));
			// Show the request right away only when the lobby is shown
			if (Singleton<GameStateService>.Instance.CurrentState == GameState.LOBBY)
			{
				TryShowGameRequest();
			}
        }

		private void TryShowGameRequest()
		{
			Debug.LogWarningFormat("==== TryShowGameRequest | gameRequests.Count : {0} ====", gameRequests.Count);
			// Nothing is dequeued while no handler is subscribed. Requests with 5 seconds or less
			// left are discarded, so one that waited more than 15 seconds is never shown.
			while (gameRequests.Count > 0 && OnReceivedGameRequest != null)
			{
				var gameReq = gameRequests.Dequeue ();
				// Only show the invitation if there's enough time left from the request (more than 5 seconds)
				if ((gameReq.InvitationExpireTime - DateTime.Now).TotalSeconds > 5)
				{
					OnReceivedGameRequest (gameReq);
					// Break to show the first non-expired game request now. The other ones will be handled after the first game request action event is returned
					break;
				}
			}

		}

		public void RejectGameRequest()
		{
			// Declining the shown request moves on to the next queued one.
			TryShowGameRequest ();
		}

		[PacketListener]
		private void OnFriendLoggedIn(SM_FRIEND_LOGGED_IN loggedIn)
		{
			var loggedInFriend = friendsList.Find (f =>  f.PlayerId == loggedIn.friendId);
			// Login broadcasts only for a known friend, while logout broadcasts in every case.
			if (loggedInFriend != null) {
				loggedInFriend.Online = true;
				BroadcastUpdatedFriendsList ();
			}

		}

		[PacketListener]
		private void OnFriendLoggedOut (SM_FRIEND_LOGGED_OUT loggedOut)
		{
			var loggedOutFriend = friendsList.Find (f => f.PlayerId == loggedOut.friendId);
			if (loggedOutFriend != null) {
				loggedOutFriend.Online = false;
			}
			BroadcastUpdatedFriendsList ();
		}

		[PacketListener]
		private void OnFriendGiftStatusUpdate(SM_OTHER_NEEDED_ITEM_INFO friendGiftUpdate)
		{
			Debug.LogWarningFormat ("==== OnFriendGiftStatusUpdate | {0} need {1} counts {2}====", friendGiftUpdate.playerId, friendGiftUpdate.neededItemId, friendGiftUpdate.neededItemReqCount);

			var friend = friendsList.Find (f => f.PlayerId == friendGiftUpdate.playerId);

			if (friend != null) {
				// Only the needed-item fields of the friend's public info are updated; the gift
				// request list is pushed to the controller even when the player id matched no
				// friend.
				friend.PlayerInfo.neededItemId = friendGiftUpdate.neededItemId;
				friend.PlayerInfo.neededItemCount = friendGiftUpdate.neededItemReqCount;
				friend.PlayerInfo.neededItemCurCount = friendGiftUpdate.neededItemCurCount;
			}
			RequestShowFriendGiftRequest ();
		}

		public void RequestShowFriendGiftRequest()
		{
			// Sends the friends whose HasRequestGift is true to the lobby controller.
			lobbyFriendsController.SetFriendGiftRequestData (friendsList.Where (f => f.HasRequestGift).ToList());

			Debug.LogWarningFormat ("==== Gift request list counts ==> {0}", friendsList.Where (f => f.HasRequestGift).ToList().Count);
		}
    }
}
