/*
 * Splits leaderboard rewards into dedicated top-rank views and a grid for the remaining brackets,
 * and titles the panel with a localized key built from the leaderboard type.
 */
using System.Linq;
using EatMe.Util;
using Calleza.Packets;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Leaderboard {
	public class LobbyLeaderboardRewardPanelView : GridView<LobbyLeaderboardRewardItemView, LeaderboardRewardInfo> {

		const string REWARD_TITLE_LOCALIZATION_KEY_FORMAT = "RewardTitle_{0}";

		public Text rewardTitleText;

		public LobbyLeaderboardRewardItemView[] top3rewardViews;

		public void UpdateRewardItems(ClientLeaderboardType type, LeaderboardRewardInfo[] arr) {
			rewardTitleText.text = LanguageManager.Instance.GetTextValue(string.Format(REWARD_TITLE_LOCALIZATION_KEY_FORMAT, type));
			UpdateGrid(arr);
		}

		protected override void UpdateGrid(LeaderboardRewardInfo[] arr) {

			for (int i = 0; i < top3rewardViews.Length; i++) {
				int rank = i + 1;
				// Each top view gets a single-rank copy of the exact bracket for its rank or,
				// failing that, the bracket covering it; with brackets 1-1 and 2-5, ranks 2 and 3
				// both show the 2-5 reward as single ranks.
				var item = arr.FirstOrDefault(info => rank == info.posStart && rank == info.posEnd);
				if (item == null)
					item = arr.FirstOrDefault(info => rank >= info.posStart && rank <= info.posEnd);

				var rankRewardInfo = new LeaderboardRewardInfo() {
					rankingType = item.rankingType,
					posStart = rank,
					posEnd = rank,
					reward = item.reward,
					awards = item.awards
				
				};
				UpdateItem(top3rewardViews[i], rankRewardInfo);
			}

			var otherRewards = arr.ToList();
			// Only brackets lying wholly within ranks 1 to 3 leave the grid, so 2-5 is still
			// listed there.
			otherRewards.RemoveAll(info => info.posStart >= 1 && info.posEnd <= 3);

			base.UpdateGrid(otherRewards.ToArray());
		}

		protected override void UpdateItem(LobbyLeaderboardRewardItemView item, LeaderboardRewardInfo data) {
			item.UpdateItem(data);
		}
	}
	
}
