/*
 * Shows friends who are not in the ACTIVE state as rows in a grid and passes each row's remind
 * click upward. UpdateFriendsItems filters the list and hands the rest to the inherited grid,
 * which calls RegisterEvents on each row view and UpdateItem to fill it. Column headers are
 * localized once in Awake, after the base setup.
 */
using System;
using System.Linq;
using EatMe.Util;
using Calleza.Packets;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Leaderboard {
	public class LobbyLeaderboardFriendsInactivePanelView : GridView<LobbyLeaderboardInactiveFriendItemView, LobbyLeaderboardFriendsItem> {

		public Text lastActivityText;

		public Text nameText;

		public Text actionText;

		public event Action<long> OnRemindClickedEvent;

		protected override void Awake() {
			base.Awake();
			Localization();
		}

		void Localization() {
			lastActivityText.text = LanguageManager.Instance.GetTextValue("lastActivity");
			nameText.text = LanguageManager.Instance.GetTextValue("Name");
			actionText.text = LanguageManager.Instance.GetTextValue("action");
		}

		public void UpdateFriendsItems(LobbyLeaderboardFriendsItem[] items) {
			// ACTIVE entries are dropped before the grid sees them, so a list of only active
			// friends gives an empty grid.
			UpdateGrid((from item in items where item.state != LobbyLeaderboardFriendsState.ACTIVE select item).ToArray());
		}

		protected override void RegisterEvents(LobbyLeaderboardInactiveFriendItemView item) {
			item.OnRemindClickedEvent += OnRemindClicked;
		}

		protected override void UpdateItem(LobbyLeaderboardInactiveFriendItemView item, LobbyLeaderboardFriendsItem data) {
			item.UpdateItem(data);
		}

		/// <summary>
		/// Re-raises a row's click with the same player id; with no subscriber nothing happens.
		/// </summary>
		void OnRemindClicked(long playerId) {
			if (OnRemindClickedEvent != null)
				OnRemindClickedEvent(playerId);
		}
	}

	public class LobbyLeaderboardFriendsItem {

		public long playerId;

		public long lastActivityTicks;

		public string playerName;

		public LobbyLeaderboardFriendsState state;

		public string GetLastActivityTimeString() {
			return string.Empty;
		}
	}
	
}
