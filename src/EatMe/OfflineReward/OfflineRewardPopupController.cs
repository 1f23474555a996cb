/*
 * Controls the offline reward popup. Show fills the view with a localized title and message. For
 * tournament rewards it requests a leaderboard using ids parsed from the reward arguments. The
 * leaderboard answer arrives through ShowLeaderboard, and showingLeaderBoard decides whether the
 * full board is shown or only the player's rank is written into the message. Claiming hides the
 * popup and passes the id to OfflineRewardService.
 */
using EatMe.Leaderboard;
using EatMe.Trophy;
using BranoVex.Util;
using Calleza.Enums;
using SmartLocalization;
using System.Linq;
using EatMe.GameState;
using UnityEngine;

namespace EatMe.OfflineReward
{
	public class OfflineRewardPopupController : PopupViewController<OfflineRewardPopupController, IOfflineRewardPopupView>
	{
		const string TITLE_FORMAT = "OfflineReward_{0}";
		const string WELCOME_BONUS_FORMAT_KEY = "OfflineReward_WELCOME_BONUS";
		const string WELCOME_BONUS_PAID_FORMAT_KEY = "OfflineReward_WELCOME_BONUS_PAID";

		long offlineRewardId = 0;
		int leaderboardId = 0;
		int rankingId = 0;
		int groupId = 0;

		int rank;

		/// <summary>
		/// GetLeaderBoardData sets this: false for the rank lookup during Show, true when the view
		/// requests the leaderboard.
		/// </summary>
		bool showingLeaderBoard = false;

		protected override void Awake()
		{
			base.Awake();
			View.OnRequestLeaderboardEvent += () => GetLeaderBoardData(true);
			View.OnClaimClickedEvent += ClaimReward;
		}

		private void GetLeaderBoardData(bool showLeaderBoard)
		{
			this.showingLeaderBoard = showLeaderBoard;
			Singleton<LeaderboardService>.Instance.RequestLeaderboard(leaderboardId, rankingId, groupId);
		}

		private void ClaimReward(long id)
		{
			Hide();
			Singleton<OfflineRewardService>.Instance.ClaimOfflineReward(id);
		}

		public void ShowLeaderboard(ITrophyLeadboardPlayerData[] leaderboardPlayerDatas)
		{
			if (showingLeaderBoard)
				View.ShowLeaderboard(leaderboardPlayerDatas);
			else
			{
				var userRankData = leaderboardPlayerDatas.FirstOrDefault(x => x.PlayerId == Scripts.GameData.GameDataContainer.PlayerData.PlayerId);
				if (userRankData != null)
					View.UpdateMesaage(userRankData.Rank.ToString());
			}
		}

		public void Show(Calleza.Packets.SM_OFFLINE_REWARD reward, bool queueShow)
		{
			if (queueShow)
				QueueShow();
			else
				Show();

			offlineRewardId = reward.id;
			bool hasLeaderboard = reward.rewardType == OfflineRewardType.SPECIAL_TOURNAMENT 
				|| reward.rewardType == OfflineRewardType.TOURNAMENT;
			if (hasLeaderboard)
			{
				// The arguments hold the ranking id first and the leaderboard id second. int.Parse
				// throws FormatException on non-numeric text.
				rankingId = int.Parse(reward.args[0]);
				leaderboardId = int.Parse(reward.args[1]);
				// Special tournaments use group 0 and regular tournaments use group 1.
				groupId = reward.rewardType == OfflineRewardType.SPECIAL_TOURNAMENT ? 0 : 1;
				GetLeaderBoardData(false);
			}

			string welcomBonusString = LanguageManager.Instance.GetTextValue(WELCOME_BONUS_FORMAT_KEY);
			string welcomBonusPaidFormatString = LanguageManager.Instance.GetTextValue(WELCOME_BONUS_PAID_FORMAT_KEY);
			// Welcome bonus rewards use fixed text, and paid welcome bonuses format args[0] and
			// args[1]. Any other type shows the rank field, which only UpdateRank sets, so it
			// reads "0" until then. For tournaments, ShowLeaderboard later writes the player's
			// actual rank.
			string message = reward.rewardType == OfflineRewardType.WELCOME_BONUS ? welcomBonusString :
				reward.rewardType == OfflineRewardType.WELCOME_BONUS_PAID ?
				string.Format(welcomBonusPaidFormatString, reward.args[0], reward.args[1]) : rank.ToString();
			string title = GetTitleString(reward.rewardType);
			View.ShowReward(reward.id, title, message, reward.reward, hasLeaderboard);
		}

		public bool IsShowingReward(long id)
		{
			return isVisible && offlineRewardId == id;
		}

		private string GetTitleString(OfflineRewardType type)
		{
			string title = LanguageManager.Instance.GetTextValue(string.Format(TITLE_FORMAT, type));
			// When the localized lookup returns null, the enum name is used as the title.
			return title == null ? type.ToString() : title;
		}

		private void UpdateRank(int rank)
		{
			this.rank = rank;
		}
	}
}
