/*
 * One row of the inactive-friends grid: it shows name and last-activity text, alternates its
 * background by position, and raises the stored player id when its remind button is pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

namespace EatMe.Leaderboard {
	
	public class LobbyLeaderboardInactiveFriendItemView : MonoBehaviour {

		public Image background;

		public Text lastActivityText;

		public Text playerName;

		public Text waitingText;

		public Text remindText;

		public Button remindBtn;

		public Color[] bgColors;

		long playerId;

		public event Action<long> OnRemindClickedEvent;

		void Awake() {
			remindBtn.onClick.AddListener(OnClicked);
			waitingText.text = LanguageManager.Instance.GetTextValue("waiting");
			remindText.text = LanguageManager.Instance.GetTextValue("remind");
		}

		void OnClicked() {
			if (OnRemindClickedEvent != null)
				OnRemindClickedEvent(playerId);
		}

		public void UpdateItem(LobbyLeaderboardFriendsItem item) {
			playerId = item.playerId;
			playerName.text = item.playerName;
			lastActivityText.text = item.GetLastActivityTimeString();
			// The remind button shows only for the INACTIVE state; any other state passed here
			// hides it.
			remindBtn.gameObject.SetActive(item.state == LobbyLeaderboardFriendsState.INACTIVE);
			// Even sibling indexes take bgColors[0] and odd ones bgColors[1], so bgColors needs at
			// least two entries.
			background.color = bgColors[transform.GetSiblingIndex() % 2];
		}

	}
	
}
