/*
 * Connects a leaderboard view to the leaderboard service. RegisterView subscribes the view's
 * events so they ask the service to show a board, join a tournament, start a battle or open a
 * profile, and it starts a once-a-second coroutine. UpdateLeaderboard is the main inbound path. It
 * maps the packet's group and ranking to a board type, fills the view, decides whether a rewards
 * toggle applies, and seeds the reset countdown that the coroutine then decrements.
 * UpdateLeaderboard and OnToggleRewardView share the active board and the rewards flag.
 * LoadingLeaderboard and UpdateLeaderboard do nothing until a view has been registered.
 */
using System;
using System.Linq;
using Calleza.Packets;
using BranoVex.Network;
using BranoVex.Util;
using UnityEngine;
using EatMe.FishCollection;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.Profile;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Leaderboard
{

	public class LeaderboardController
	{
		private ILobbyLeaderboardView view;
		/// <summary>
		/// Seconds until the shown board resets; 0 means no countdown, and the coroutine only ticks
		/// while the value is positive.
		/// </summary>
		private int timeLeftToResetWeeklyLeaderboard;
		/// <summary>
		/// True while the view shows the reward list instead of rankings; each new board resets it
		/// to false.
		/// </summary>
		private bool isShowingRewards;
		private ClientLeaderboardType activeLeaderboard;

		internal void RegisterView(ILobbyLeaderboardView view)
		{
			this.view = view;

			view.OnFriendClickedEvent += () =>
			{
				LeaderboardService.Instance.TryShowLeaderboard(ClientLeaderboardType.FRIENDS);
			};

			view.OnGlobalClickedEvent += () =>
			{
				LeaderboardService.Instance.TryShowLeaderboard(ClientLeaderboardType.TOTAL);
			};

			view.OnWeeklyClickedEvent += () =>
			{
				LeaderboardService.Instance.TryShowLeaderboard(ClientLeaderboardType.WEEKLY);
			};

			view.OnDailyClickedEvent += () =>
			{
				LeaderboardService.Instance.TryShowLeaderboard(ClientLeaderboardType.DAILY);
			};

		

			view.OnJoinTouramentClickedEvent += LeaderboardService.Instance.RegisterForTournament;

			view.OnBattleNowClickedEvent	+= (fishId) => LeaderboardService.Instance.OnBattleClicked(fishId, true);

			view.OnBattleClickedEvent		+= (fishId) => LeaderboardService.Instance.OnBattleClicked(fishId, false);

			view.OnRequestOpenProfileEvent	+= OnRequestViewProfile;

			view.OnTogglePrizeViewClickedEvent += OnToggleRewardView;

			// The loop never exits on its own, so it keeps ticking for as long as the hosting task
			// manager runs it.
			MonoSingleton<BranoVex.Util.TaskManager.UnityTaskManager>.Instance.StartCoroutine (UpdateTimeLeftOnWeeklyLeaderboardReset ());

		}

		private void OnToggleRewardView()
		{
			// Switching back asks the service for the active board again rather than restoring a
			// cached list.
			if (isShowingRewards)
			{
				isShowingRewards = false;
				LeaderboardService.Instance.TryShowLeaderboard (activeLeaderboard);
			}
			else
			{
				isShowingRewards = true;				
				view.UpdateRewardPrize (activeLeaderboard, LeaderboardService.Instance.GetLeaderboardRewards(activeLeaderboard, (sbyte)GameDataContainer.PlayerData.TournamentTier));
			}
		}



		private void OnRequestViewProfile(long playerId)
		{
			ProfileService.Instance.RequestProfilePopupInfo (playerId, true);
		}

		public void LoadingLeaderboard()
		{
			if (view != null)
			{
				view.LoadingLeaderboard ();
			}
		}

		public void UpdateLeaderboard(SM_LEADERBOARD leaderboardData)
		{
			if (view != null)
			{
				LeaderboardGroup leaderboardGroup = (LeaderboardGroup)leaderboardData.groupId;
				// Global-group packets carry their own board type in rankingId, which is cast
				// directly to ClientLeaderboardType. Any other group is treated as the tournament
				// board.
				activeLeaderboard = leaderboardGroup == LeaderboardGroup.Global? (ClientLeaderboardType)leaderboardData.rankingId :  ClientLeaderboardType.TOURAMENT;
				view.UpdateLeaderboards(activeLeaderboard, leaderboardData.topPlayers);

				sbyte tier = activeLeaderboard == ClientLeaderboardType.TOURAMENT? (sbyte)GameDataContainer.PlayerData.TournamentTier: (sbyte) 0;
				// The rewards toggle is offered only when the board has at least one reward entry
				// and, for the tournament, only once the player is registered.
				view.SetLeaderboardHasRewards(LeaderboardService.Instance.GetLeaderboardRewards(activeLeaderboard, tier).Length > 0 && (activeLeaderboard != ClientLeaderboardType.TOURAMENT || GameDataContainer.PlayerData.RegisteredForTournament));

				view.SetResetTimerVisible (leaderboardData.resetTime > 0);

				isShowingRewards = false;

				if (activeLeaderboard == ClientLeaderboardType.TOURAMENT)
				{
					view.UpdateTouramentTopbar((int)leaderboardData.currentPlayerPoints,
					                           GameDataContainer.PlayerData.TicketCount, 
					                           MonoSingleton<Config.ConfigService>.Instance.GetConfigInt( Config.ConfigNames.MAX_TICKET_COUNT ),
					                           (LeaderboardService.Instance.SeasonEndTime - DateTime.Now).TotalSeconds);
					view.UpdateTouramentFishPanelView (GameDataContainer.PlayerData.TournamentTier,
					                                   GameDataContainer.PlayerData.StarCount,
                                                       FishCollectionService.Instance.SelectedFishSet.FishId,
						FishCollectionService.Instance.GetAllFishSets());
				}

				if (leaderboardData.resetTime > 0)
				{
					// resetTime counts milliseconds from the Unix epoch. Subtracting the server
					// clock and truncating gives whole seconds left, so a reset 90,500 ms ahead
					// becomes 90.
					var resetTimestamp = new DateTime(1970, 1, 1).AddMilliseconds(leaderboardData.resetTime);
					var currentTime = Server.INSTANCE.ServerTime;
					Debug.LogFormat("ResetTime : {0}, ServerTime : {1}", resetTimestamp, currentTime);
					timeLeftToResetWeeklyLeaderboard = (int)(resetTimestamp - currentTime).TotalSeconds;
					view.UpdateResetTimeLeftCounter(timeLeftToResetWeeklyLeaderboard);
				}
				else
					timeLeftToResetWeeklyLeaderboard = 0;
			}
		}

		private System.Collections.IEnumerator UpdateTimeLeftOnWeeklyLeaderboardReset ()
		{
			while (true)
			{
				// Waits before decrementing, so a countdown seeded at 90 shows 89 a second later
				// and stops at 0.
				yield return new WaitForSeconds (1);
				if (timeLeftToResetWeeklyLeaderboard > 0)
					view.UpdateResetTimeLeftCounter (--timeLeftToResetWeeklyLeaderboard);
			}
		}

		

		public void ShowRegisterForTournament()
		{
			Debug.Log("ShowRegisterForTournament");
			// Only the reward values of the first three entries are shown, and time left is
			// measured against the local clock.
			view.UpdateJoinTouramentView ((int)(LeaderboardService.Instance.SeasonEndTime - DateTime.Now).TotalSeconds,
				LeaderboardService.Instance.GetLeaderboardRewards(ClientLeaderboardType.TOURAMENT, (sbyte)GameDataContainer.PlayerData.TournamentTier)
				                      .Select(f => f.reward).Take(3).ToArray());
			
			
			// Before registration the top bar shows zero points and the rewards toggle is hidden.
			view.UpdateTouramentTopbar(0,
				GameDataContainer.PlayerData.TicketCount, 
				MonoSingleton<Config.ConfigService>.Instance.GetConfigInt( Config.ConfigNames.MAX_TICKET_COUNT ),
				(LeaderboardService.Instance.SeasonEndTime - DateTime.Now).TotalSeconds);

			view.SetLeaderboardHasRewards(false);
        }
    }
}
