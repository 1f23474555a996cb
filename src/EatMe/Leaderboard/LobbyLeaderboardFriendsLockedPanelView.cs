/*
 * Displays the locked state of the friends leaderboard: a grid of reward images, a localized
 * message with the number of friends needed, the current count against that number, and an
 * add-friend button whose click is raised as an event. Awake wires the button and loads the
 * localized strings, including the unlock-message format that UpdateUnlockMsg fills later, so
 * UpdateLockedView relies on Awake having run first.
 */
using System;
using EatMe.Util;
using Calleza.Packets;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace EatMe.Leaderboard {
	public class LobbyLeaderboardFriendsLockedPanelView : GridView<RewardImageView, FishBowlTemplate> {

		/// <summary>
		/// With 3 friends of 5 needed this gives "3 / 5".
		/// </summary>
		const string FRIEND_COUNT_FORMAT = "{0} / {1}";

		public Text titleText;

		public Text unlockMsgText;

		public Text youHaveText;

		public TextMeshProUGUI friendCountText;

		public Text addFriendText;

		public Button addFriendBtn;

		string unlockMsgFormat;

		public event Action OnAddFriendClickedEvent;

		protected override void Awake() {
			base.Awake();
			addFriendBtn.onClick.AddListener(OnAddFriendClicked);
			Localization();
		}

		void Localization() {
			titleText.text = LanguageManager.Instance.GetTextValue("Leaderboard_FriendLocked_Title");
			youHaveText.text = LanguageManager.Instance.GetTextValue("Leaderboard_FriendLocked_YouHave");
			addFriendText.text = LanguageManager.Instance.GetTextValue("Leaderboard_FriendLocked_AddMoreFriend");
			unlockMsgFormat = LanguageManager.Instance.GetTextValue("Leaderboard_FriendLocked_UnlockMsg");
		}

		protected void OnAddFriendClicked() {
			if (OnAddFriendClickedEvent != null)
				OnAddFriendClickedEvent();
		}

		public void UpdateLockedView(int currFriendCount, int totalFriendNeeds, FishBowlTemplate[] rewards) {
			UpdateGrid(rewards);
			UpdateUnlockMsg(totalFriendNeeds);
			UpdateFriendCountText(currFriendCount, totalFriendNeeds);
		}

		protected override void UpdateItem(RewardImageView item, FishBowlTemplate data) {
			item.SetRewardData(data);
		}

		protected void UpdateUnlockMsg(int totalFriendNeeds) {
			// The localized format receives the required count as its first argument.
			unlockMsgText.text = string.Format(unlockMsgFormat, totalFriendNeeds);
		}

		protected void UpdateFriendCountText(int currFriendCount, int totalFriendNeeds) {
			friendCountText.text = string.Format(FRIEND_COUNT_FORMAT, currFriendCount, totalFriendNeeds);
		}

	}
	
}
