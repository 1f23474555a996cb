/*
 * Queues offline rewards pushed by the server and shows them one at a time in the reward popup. It
 * shows them only in the lobby once loading has finished. A reward is considered for display when
 * it arrives, when the game state changes, when the popup is disabled and after a claim. Each
 * attempt shows and removes only the oldest queued reward.
 */
using EatMe.GameState;
using EatMe.Leaderboard;
using EatMe.Tournament;
using BranoVex.Network.Packets;
using BranoVex.Network;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using System.Collections.Generic;

namespace EatMe.OfflineReward
{
	public class OfflineRewardService : Singleton<OfflineRewardService>
	{
		private readonly List<SM_OFFLINE_REWARD> offlineRewards = new List<SM_OFFLINE_REWARD>();

		protected override void OnInitialized()
		{
			base.OnInitialized();
			Server.INSTANCE.RegisterPacketListeners(this);
			Singleton<GameStateService>.Instance.OnGameStateUpdated += TryShowOfflineReward;
			// Every time the popup is disabled, the next queued reward gets a chance to show.
			PopupController<OfflineRewardPopupController>.Instance.OnDisabled += ShowOfflineReward;
		}

		private void ShowOfflineReward()
		{
			// The subscription is removed first, so a load-finished hookup fires at most once.
			Singleton<LoadingController>.Instance.OnLoadingFinishedEvent -= ShowOfflineReward;
			// Rewards stay queued until the player has played at least one game.
			if (offlineRewards.Count > 0 && Scripts.GameData.GameDataContainer.PlayerData.PlayerStats.gamesPlayed > 0 )
			{
				var reward = offlineRewards[0];
				int rank;
				// A tournament reward with a positive rank in args[3] opens the rank-up popup
				// first, and the reward popup is queued behind it. args[3] must exist, or indexing
				// throws.
				if (reward.rewardType == OfflineRewardType.TOURNAMENT
					&& int.TryParse(reward.args[3], out rank)
					&& rank > 0)
				{
					PopupController<Leaderboard.TournamentRankUpPopupController>.Instance.Show(rank);
					PopupController<OfflineRewardPopupController>.Instance.Show(reward, true);
				}
				else
					PopupController<OfflineRewardPopupController>.Instance.Show(reward, false);
				offlineRewards.RemoveAt(0);
			}
		}

		[PacketListener]
		private void OnReceivedOfflineReward(SM_OFFLINE_REWARD offlineReward)
		{
			Debug.Log("=== Received offline reward : " + offlineReward.rewardType);
			// A packet for the reward already on screen is not queued. Otherwise any older entry
			// with the same id is dropped, and this one goes to the end of the queue.
			if (!PopupController<OfflineRewardPopupController>.Instance.IsShowingReward(offlineReward.id))
			{
				offlineRewards.RemoveAll(r => r.id == offlineReward.id);
				offlineRewards.Add(offlineReward);
			}

			TryShowOfflineReward(Singleton<GameStateService>.Instance.CurrentState);
		}

		private void TryShowOfflineReward(Calleza.Enums.GameState state)
		{
			if (state == Calleza.Enums.GameState.LOBBY)
			{
				if (Singleton<LoadingController>.Instance.isLoading)
				{
					// Removing before adding keeps a single subscription when this runs several
					// times during one load.
					Singleton<LoadingController>.Instance.OnLoadingFinishedEvent -= ShowOfflineReward;
					Singleton<LoadingController>.Instance.OnLoadingFinishedEvent += ShowOfflineReward;
				}
				else
					ShowOfflineReward();
			}
		}

		public void ClaimOfflineReward(long id)
		{
			Server.INSTANCE.SendPacket(new CM_CLAIM_OFFLINE_REWARD { id = id });
			// Shows the next queued reward directly, without the lobby and loading checks of
			// TryShowOfflineReward.
			ShowOfflineReward();
		}
	}
}
