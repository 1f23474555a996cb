/*
 * Keeps leaderboards received from the server and decides, when one is asked for, whether to show
 * a cached copy, request a new one or build one locally. TryShowLeaderboard sets the
 * loadingLeaderboard flag and routes by type. Packet listeners registered in OnInitialized pass
 * SM_LEADERBOARD data to OnReceivedLeaderboardInfo, which ranks the entries, caches them and hands
 * them to the controller and OnLeaderboardLoadedEvent subscribers. Each path that finishes a load
 * clears the flag; while it is set, new requests are refused. The class also reports scores to
 * platform leaderboards and sends tournament registration and play packets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Auth;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using UnityEngine;
using EatMe.Analytics;
using EatMe.Scripts.Util;
using EatMe.Scripts.GameData;
using EatMe.Movement;
using EatMe.FriendList;
using EatMe.Config;
using EatMe.FishCollection;
using EatMe.UI;
using EatMe.OfflineReward;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Leaderboard
{
	public class LeaderboardService : Singleton<LeaderboardService>
	{
		/// <summary>
		/// Pair of platform leaderboard ids: the Android instance is used on Android, the other
		/// instance on every other platform.
		/// </summary>
		[System.Serializable]
		public class LeaderboardConfig
		{
			public string HighScoreLeaderboardId;
			public string LongestLifeLeaderboardId;
		}

		const sbyte TOURNAMENT_LEADERBOARD_GROUP_ID = 1;
		const sbyte TROPHIES_LEADERBOARD_GROUP_ID = 0;
		/// <summary>
		/// Sent as periodId when requesting the global and tournament leaderboards.
		/// </summary>
		const int IS_GLOBAL_LEADERBOARD = -1;

		/// <summary>
		/// Ranking type of the last non-tournament board accepted, which ShowActiveLeaderboard
		/// reopens; it is the enum's zero value until one arrives.
		/// </summary>
		private ClientLeaderboardType activeLeaderboardType;
		LeaderboardRewardInfo[] leaderboardRewardInfos;
		public DateTime SeasonEndTime;
		/// <summary>
		/// Non-tournament boards keyed by type; HasOutdatedLeaderboard treats an entry as stale
		/// once its refreshTime has passed.
		/// </summary>
		readonly Dictionary<ClientLeaderboardType, SM_LEADERBOARD> leaderboards = new Dictionary<ClientLeaderboardType, SM_LEADERBOARD>();
		readonly LeaderboardController leaderboardController = new LeaderboardController();
		
		/// <summary>
		/// Taken from every tournament packet and saved to player prefs when a tournament battle
		/// starts.
		/// </summary>
		private int tournamentPosition;

		/// <summary>
		/// Tournament cache, treated as fresh for two minutes after
		/// tournamentLeaderboardReceivedTime.
		/// </summary>
		SM_LEADERBOARD tournamentLeaderboard;
		DateTime tournamentLeaderboardReceivedTime;

		public event System.Action<SM_LEADERBOARD> OnLeaderboardLoadedEvent;

		public LeaderboardConfig GPGLeaderboardConfig;
		public LeaderboardConfig GCLeaderboardConfig;

		bool loadingLeaderboard;


		protected override void OnInitialized()
		{
			base.OnInitialized();
			// Routes incoming server packets to this instance's [PacketListener] methods.
			Server.INSTANCE.RegisterPacketListeners(this);
		}

		string LongestLifeLeaderboardId
		{
			get 
			{
				return Application.platform == RuntimePlatform.Android ? GPGLeaderboardConfig.LongestLifeLeaderboardId : GCLeaderboardConfig.LongestLifeLeaderboardId;
			}
		}

		string HighestScoreLeaderboardId
		{
			get
			{
				return Application.platform == RuntimePlatform.Android ? GPGLeaderboardConfig.HighScoreLeaderboardId : GCLeaderboardConfig.HighScoreLeaderboardId;
			}
		}

		public void UpdateHighestScore(long score)
		{
			MonoSingleton<LoginService>.Instance.ReportLeaderboardScore (HighestScoreLeaderboardId, score);	
			
			MonoSingleton<LoginService>.Instance.ReportFacebookConnectScore (score);	
		}

		public void UpdateLongestLife(long lifeTimeInMs)
		{
			MonoSingleton<LoginService>.Instance.ReportLeaderboardScore (LongestLifeLeaderboardId, lifeTimeInMs);	
		}

		[PacketListener]
		private void OnReceiveLeaderboardRewards(SM_LEADERBOARDS_REWARDS leaderboardsRewards)
		{
			Debug.LogFormat("Received {0} leaderboard reward templates", leaderboardsRewards.rewards.Length);
			// Replaces the whole list; GetLeaderboardRewards filters it, so it needs this packet
			// to have arrived first.
			leaderboardRewardInfos = leaderboardsRewards.rewards;
		}

		[PacketListener]
		private void OnReceivedLeaderboardInfo(SM_LEADERBOARD leaderboardData)
		{

			// The server's rankingId is cast directly, so enum values must equal the server's
			// ranking ids.
			ClientLeaderboardType leaderboardType = (ClientLeaderboardType)leaderboardData.rankingId;
			bool isTournament = leaderboardData.groupId == TOURNAMENT_LEADERBOARD_GROUP_ID;

			Debug.LogFormat("==== OnReceivedLeaderboardInfo leaderid : {0}, type {1}, reset time {2} vs current time {3}",
				leaderboardData.periodId,
			 	leaderboardType, DateUtil.GetDateTime(leaderboardData.resetTime), DateTime.Now);
			// Ranks are 1-based by array position, so the third entry gets rank 3; topPlayers must
			// already be in rank order.
			for (int i = 0; i < leaderboardData.topPlayers.Length; i++) 
			{
				leaderboardData.topPlayers [i].Rank = i + 1;
				leaderboardData.topPlayers [i].ShowStars = isTournament;
			}



			// Accepts the board if its reset time is still ahead, or if it is group 0 with ranking
			// 0 or 3, which covers the locally built friends board. Otherwise the else branch
			// shows the entries in the offline reward popup.
			if (DateTime.Now < DateUtil.GetDateTime (leaderboardData.resetTime) || (leaderboardData.groupId == 0 && leaderboardData.rankingId == 0) || (leaderboardData.groupId == 0 && leaderboardData.rankingId == 3)) {
				// We update the SM_LEADERBOARD with new leaderboard rankings except tournament.
				if (!isTournament)
				{
					leaderboards [leaderboardType] = leaderboardData;
					activeLeaderboardType = (ClientLeaderboardType)leaderboardData.rankingId;
				}
				
				if (isTournament)
				{
					// The position updates on every tournament packet, even when the cached board
					// below is kept.
					tournamentPosition = leaderboardData.currentPlayerPosition;
					
					// Cache tournament leaderboard if not present or has become outdated
					if (tournamentLeaderboard == null || (DateTime.Now - tournamentLeaderboardReceivedTime).TotalMinutes >= 2)
					{
						tournamentLeaderboardReceivedTime = DateTime.Now;
						tournamentLeaderboard = leaderboardData;
						
						Debug.LogFormat("updated tournamentLeaderboard at {0}", tournamentLeaderboardReceivedTime);
						
					}
				}
				
				OnLeaderboardLoaded(leaderboardData);
			}

			else
			{
                // This path clears the flag without updating the controller or raising
                // OnLeaderboardLoadedEvent.
                PopupController<OfflineRewardPopupController>.Instance.ShowLeaderboard(leaderboardData.topPlayers);
                loadingLeaderboard = false;
			}
		}
		
		private void OnLeaderboardLoaded(SM_LEADERBOARD leaderboard)
		{
			// Clearing the flag here lets the next TryShowLeaderboard call go through.
			leaderboardController.UpdateLeaderboard (leaderboard);
			loadingLeaderboard = false;
			if(OnLeaderboardLoadedEvent != null)
				OnLeaderboardLoadedEvent (leaderboard);
		}


		public void ShowTournamentLeaderboard()
		{
			TryShowLeaderboard(ClientLeaderboardType.TOURAMENT);
		}

		public void ShowActiveLeaderboard()
		{
			TryShowLeaderboard(activeLeaderboardType);
		}
		
		public bool TryShowLeaderboard(ClientLeaderboardType clientLeaderboardType)
		{
			bool startedToLoad = true;

			// The controller enters its loading state even when the request below is refused.
			leaderboardController.LoadingLeaderboard ();

			if (!loadingLeaderboard)
			{
				loadingLeaderboard = true;
				
				if (clientLeaderboardType == ClientLeaderboardType.TOURAMENT)
				{
					LoadTournamentLeaderboard();
				}
				else if (clientLeaderboardType == ClientLeaderboardType.FRIENDS)
				{
					LoadFriendsLeaderboard();
				}
				else
				{
					// Each path either sends a request, whose reply arrives through
					// OnReceivedLeaderboardInfo, or finishes at once.
					if (HasOutdatedLeaderboard(clientLeaderboardType))
					{
						Server.INSTANCE.SendPacket(new CM_REQUEST_LEADERBOARD
						{
							groupId = (sbyte) LeaderboardGroup.Global,
							rankingId = (sbyte) clientLeaderboardType,
							periodId = IS_GLOBAL_LEADERBOARD, 
							type =  LeaderboardType.GLOBAL
						});
					}
					else
					{
						Debug.Log("Leaderboard Up to date: " + clientLeaderboardType);
						// Replays the cached board through the normal receive path, which ranks it
						// again and clears the flag. If its reset time has passed, it goes to the
						// popup branch.
						OnReceivedLeaderboardInfo(leaderboards[clientLeaderboardType]);
					}
				}
			}
			else
			{
				Debug.Log("Ignoring to load leaderboard "+clientLeaderboardType+" since I'm currently loading another leaderboard!");
				startedToLoad = false;
			}

			return startedToLoad;
		}

		private void LoadTournamentLeaderboard()
		{
			// Unregistered players get the registration prompt instead of a board.
			if (GameDataContainer.PlayerData.RegisteredForTournament == true)
			{
				if (tournamentLeaderboard != null)
				{
					var timeSpanSinceReceive = DateTime.Now - tournamentLeaderboardReceivedTime;
					if (timeSpanSinceReceive.TotalMinutes < 2)
					{
						OnLeaderboardLoaded(tournamentLeaderboard);
					}
					else
					{
						// Requests group 1, passing the trophies constant 0 as rankingId.
						Server.INSTANCE.SendPacket(new CM_REQUEST_LEADERBOARD
						{
							groupId = TOURNAMENT_LEADERBOARD_GROUP_ID,
							rankingId = TROPHIES_LEADERBOARD_GROUP_ID,
							periodId = IS_GLOBAL_LEADERBOARD,
						});
					}
					
				}
				else
				{
					Server.INSTANCE.SendPacket(new CM_REQUEST_LEADERBOARD
					{
						groupId = TOURNAMENT_LEADERBOARD_GROUP_ID,
						rankingId = TROPHIES_LEADERBOARD_GROUP_ID,
						periodId = IS_GLOBAL_LEADERBOARD,
					});
				}
				
			}
			else
			{
                leaderboardController.ShowRegisterForTournament();
                loadingLeaderboard = false;
			}
		}

		static readonly TopRankedFriendComparer topRankedFriendComparer = new TopRankedFriendComparer();
		/// <summary>
		/// Builds the friends board locally from the friends plus the player, sorted by trophies.
		/// For example, 120, 80 and 200 become 200, 120 and 80 with ranks 1 to 3.
		/// </summary>
		void LoadFriendsLeaderboard()
		{
			// The list is copied, so adding the player does not change FriendService's list.
			var friendsDatas = new List<FriendData>(Singleton<FriendService>.Instance.GetFriends());
			friendsDatas.Add(new FriendData{ Name = GameDataContainer.PlayerData.Name, PlayerStats = GameDataContainer.PlayerData.PlayerStats, PlayerId = GameDataContainer.PlayerData.PlayerId});
			friendsDatas.Sort(topRankedFriendComparer);
			var leaderboardEntries = new LeaderboardEntry[friendsDatas.Count];
			for (var i = 0; i < friendsDatas.Count; i++) 
			{
				var friendData = friendsDatas [i];
				leaderboardEntries [i] = new LeaderboardEntry{ displayName = friendData.Name, playerId = friendData.PlayerId, points = friendData.PlayerStats.trophies};
			}


			// rankingId 3 with the default group 0 stores the board under that type and passes the
			// acceptance test in OnReceivedLeaderboardInfo.
			OnReceivedLeaderboardInfo (new SM_LEADERBOARD{topPlayers = leaderboardEntries, rankingId = 3 });
		}

		private bool HasOutdatedLeaderboard(ClientLeaderboardType clientLeaderboardType)
		{
			SM_LEADERBOARD leaderboard;
			// Stale when the board was never received or its refreshTime is in the past.
			return !leaderboards.TryGetValue(clientLeaderboardType, out leaderboard) || (DateUtil.GetDateTime(leaderboard.refreshTime) < DateTime.Now);
		}

		public void RegisterLeaderboardView (ILobbyLeaderboardView view)
		{
			leaderboardController.RegisterView (view);
		}

	

		public void RequestLeaderboard(int leaderboardId, int rankingId, int groupId)
		{
			// Sends the caller's ids unchanged and does not touch the loading flag.
			Server.INSTANCE.SendPacket(new CM_REQUEST_LEADERBOARD{periodId = leaderboardId, rankingId = (sbyte)rankingId, groupId = (sbyte)groupId});
		}

		[System.Obsolete]
		public void TryShowLeaderboard()
		{
			
			// When not authenticated, it starts a login and subscribes itself to run again on
			// connection; once shown, it unsubscribes so it runs only once.
			if (Social.localUser.authenticated)
			{
				Singleton<AnalyticsService>.Instance.SendEvent(AnalyticEvent.VIEW_LEADERBOARD);
				MonoSingleton<LoginService>.Instance.ShowSocialLeaderboard(HighestScoreLeaderboardId);
				MonoSingleton<LoginService>.Instance.OnConnectedToSocialNetwork -= TryShowLeaderboard;
			}
			else
			{
				MonoSingleton<LoginService>.Instance.LoginToSocialPlatform();
				MonoSingleton<LoginService>.Instance.OnConnectedToSocialNetwork += TryShowLeaderboard;
			}
		}

		public LeaderboardRewardInfo[] GetLeaderboardRewards(ClientLeaderboardType activeLeaderboard, sbyte tier = 0)
		{
				// Tournament rewards match group 1, ranking 0 and the tier. Other rewards match
				// group 0 with rankingType equal to the board type.
				return activeLeaderboard == ClientLeaderboardType.TOURAMENT?
					leaderboardRewardInfos.Where(l => l.groupId == TOURNAMENT_LEADERBOARD_GROUP_ID && l.rankingType == TROPHIES_LEADERBOARD_GROUP_ID && l.tier == tier).ToArray():
					leaderboardRewardInfos.Where(l => l.groupId == TROPHIES_LEADERBOARD_GROUP_ID && l.rankingType == (sbyte) activeLeaderboard).ToArray();
		}

		public void RegisterForTournament()
		{
			Debug.Log ("Sending Registration for tournament");
			// Registration uses the same request packet that loads the tournament board.
			Server.INSTANCE.SendPacket(new CM_REQUEST_LEADERBOARD { groupId = TOURNAMENT_LEADERBOARD_GROUP_ID, periodId = IS_GLOBAL_LEADERBOARD, rankingId = TROPHIES_LEADERBOARD_GROUP_ID });
		}

		public void OnBattleClicked(sbyte fishId, bool isFishOnCooldown)
		{
			Singleton<LoadingController>.Instance.StartLoading();
			
			MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.BATTLE_TOURAMENT_MODE, true);
			// The fish is selected before the tournament play request is sent.
			Server.INSTANCE.SendPacket(new CM_SELECT_FISH{ fishId = fishId});
			Server.INSTANCE.SendPacket(new CM_PLAY_TOURNAMENT
			    { 
				alwaysMove = MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.DEFAULT_ALWAYS_MOVE),
				isJoystick = MonoSingleton<ConfigService>.Instance.GetConfigEnum<MovementType>(ConfigNames.DEFAULT_CONTROLS) == MovementType.JOYSTICK,
				payWithTicket = isFishOnCooldown
			    });
			
			MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.TOURNAMENT_LAST_RANKING, tournamentPosition);
		}

		[PacketListener]
		private void OnReceiveTournamentInfo(SM_TOURNAMENT_INFO tournyInfo)
		{
			Debug.LogFormat("Rec tourny info! reg={0}, matching={1}", tournyInfo.registered, tournyInfo.matchingServerFailure);
			// LoadTournamentLeaderboard checks this flag.
			GameDataContainer.PlayerData.RegisteredForTournament = tournyInfo.registered;
			SeasonEndTime = DateUtil.GetDateTime(tournyInfo.tournamentSeasonEndTimestamp);

			GameDataContainer.PlayerData.TotalStarsCollected = tournyInfo.awards;
		}

		class TopRankedFriendComparer : IComparer<FriendData>
		{
			public int Compare (FriendData x, FriendData y)
			{
				// Sorts by trophies, highest first: if x has 50 and y has 70, the result is 20, so
				// y goes first.
				return y.PlayerStats.trophies - x.PlayerStats.trophies;
			}
		}
	}
}
