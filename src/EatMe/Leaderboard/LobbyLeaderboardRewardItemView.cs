/*
 * Renders one rank bracket of the reward list: its reward image, the rank or rank range, up to
 * Stars.Length stars, and a tooltip text built ahead of time. UpdateItem stores the reward info,
 * derives plain and ordinal rank strings, sets the stars and then builds the tooltip text, which
 * OnClick shows through the tooltip service.
 */
using System.Linq;
using EatMe.Util;
using Calleza.Packets;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Calleza.Enums;
using EatMe.UI.Bubble;
using EatMe.Tutorial;
using BranoVex.Util;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Leaderboard {
	public class LobbyLeaderboardRewardItemView : MonoBehaviour {

		const string RANK_FORMAT = "{0} - {1}";

		public RewardImageView rewardView;

		public TextMeshProUGUI rankText;

		public StarView[] Stars;

		Button buttonBg;

		public BubbleMsgViewData bubbleViewData;

		/// <summary>
		/// Suffixes are indexed by last digit minus one, and the last entry serves every other
		/// case.
		/// </summary>
		string[] OrdinalArray = new string[] { "st", "nd", "rd", "th" };

		string rankString;

		string bubbleRankString = string.Empty;

		string bubbleText;

		int starCount;

		string bubbleTop3Format;

		string bubbleOtherFormat;

		LeaderboardRewardInfo rewardInfo;

		ProductType rewardType {
			get { return rewardInfo.reward.GetRewardImageType(); }
		}

		FishBowlRarity rarity {
			get { return rewardInfo.reward.rarity; }
		}

		void Awake() {
			buttonBg = GetComponent<Button>();
			buttonBg.onClick.AddListener(OnClick);
			bubbleTop3Format = LanguageManager.Instance.GetTextValue("TournamentReward_BubbleTop3");
			bubbleOtherFormat = LanguageManager.Instance.GetTextValue("TournamentReward_BubbleOther");
		}

		public void UpdateItem(LeaderboardRewardInfo item) {

			rewardInfo = item;
			rewardView.SetRewardData(item.reward);
			
			// A single position shows "4" and "4th" in the bubble; the bracket 4 to 10 shows "4 -
			// 10" and "4th - 10th".
			if (item.posStart == item.posEnd) {
				rankString = item.posStart.ToString();
				bubbleRankString = GetOrdinalStringFor(item.posStart);
			} else {
				rankString = string.Format(RANK_FORMAT, item.posStart, item.posEnd);
				bubbleRankString = string.Format(RANK_FORMAT, GetOrdinalStringFor(item.posStart), GetOrdinalStringFor(item.posEnd));
			}
			rankText.text = rankString;

			Debug.Log("Star Count: " + item.awards);
			starCount = item.awards;
			
			for(int i = 0; i < Stars.Length; i++)
			{
				StarView starView = Stars[i];
				// The first awards stars are shown and lit and the rest hidden; awards beyond
				// Stars.Length are not drawn.
				if(i < item.awards)
				{
					starView.gameObject.SetActive(true);
					starView.EnableStar(true);
				}
				else
				{
					starView.gameObject.SetActive(false);
				}
			}

			UpdateRewardText();

		}

		void UpdateRewardText() {
			var isGoldAndDia = rewardType == ProductType.GOLDS || rewardType == ProductType.PREMIUM_CURRENCY;
			int amt = 0;
			string rewardName;
			if (isGoldAndDia) {
				var currencyReward = rewardInfo.reward.rewards.FirstOrDefault(x => x.type == FishBowlRewardType.GOLDS || x.type == FishBowlRewardType.PREMIUM_CURRENCY);
				// For currency the amount is the max of the first gold or premium-currency entry;
				// other rewards count as one item named by rarity.
				amt = currencyReward.max;
				rewardName = rewardType == ProductType.GOLDS ? LanguageManager.Instance.GetTextValue("FishBowlReward_GoldTitle") : LanguageManager.Instance.GetTextValue("FishBowlReward_ShellTitle");
			} else {
				amt = 1;
				rewardName = LanguageManager.Instance.GetTextValue("FishBowlRarity_" + rewardInfo.reward.rarity);
			}

			// A bracket with stars uses the top-three format with rank, stars, amount and name;
			// others use a format without stars.
			if(starCount > 0)
				bubbleText = string.Format(bubbleTop3Format, bubbleRankString, starCount, amt, rewardName);
			else
				bubbleText = string.Format(bubbleOtherFormat, bubbleRankString, amt, rewardName);	

		}

		void OnClick() {
			var tooltipAction = new LobbyTutorialAction(bubbleViewData, bubbleText);
			Singleton<TooltipService>.Instance.ShowTooltip(tooltipAction, null);
		}

		string GetOrdinalStringFor(int no) {
			var lastDigit = no % 10;
			// 1 gives 1st, 12 gives 12th because 11 to 20 fall through, 23 gives 23rd and 30 gives
			// 30th.
			if (lastDigit != 0 && lastDigit <= 3 && (no <= 3 || no > 20))
				return string.Format("{0}{1}", no, OrdinalArray[lastDigit - 1]);
			else
				return string.Format("{0}{1}", no, OrdinalArray[3]);
		}
	}
}
