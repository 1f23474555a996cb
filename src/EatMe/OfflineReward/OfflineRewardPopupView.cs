/*
 * Shows the offline reward popup and reports the player's choices through two events. Awake wires
 * the buttons and loads the localized texts, including the rank format string. ShowReward fills
 * the popup and stores the reward id, which a later claim click passes to OnClaimClickedEvent. If
 * ShowReward has not run, the claim click passes the id field's default of zero.
 */
using EatMe.Scripts.GameData;
using EatMe.Trophy;
using BranoVex.Util;
using SmartLocalization;
using System;
using Calleza.Packets;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.OfflineReward
{
	public class OfflineRewardPopupView : MonoBehaviour, IOfflineRewardPopupView
	{
		public Text titleText;
		public Text msgText;
		public Util.RewardImageView rewardView;
		public Button leaderboardBtn;
		public Button claimBtn;
		public Text claimText;
		public Text wellDoneText;

		public event Action<long> OnClaimClickedEvent;
		public event Action OnRequestLeaderboardEvent;

		private string rankStringFormat;

		/// <summary>
		/// This is the id passed to claim subscribers; it is set only by ShowReward.
		/// </summary>
		private long id;

		void Awake ()
		{
			leaderboardBtn.onClick.AddListener (OnLeaderboardClicked);
			claimBtn.onClick.AddListener (OnClaimClicked);
			claimText.text = LanguageManager.Instance.GetTextValue ("GameOver_Claim");
			wellDoneText.text = LanguageManager.Instance.GetTextValue ("welldone");

			rankStringFormat = LanguageManager.Instance.GetTextValue("Offline_rankMessage");
		}

		void OnClaimClicked ()
		{
			if (OnClaimClickedEvent != null)
				OnClaimClickedEvent(id);
		}

		void OnLeaderboardClicked ()
		{
			if (OnRequestLeaderboardEvent != null)
				OnRequestLeaderboardEvent ();
		}
			
		public void ShowReward(long id, string title, string message, FishBowlTemplate reward, bool hasLeaderboard)
		{
			leaderboardBtn.gameObject.SetActive (hasLeaderboard);
			rewardView.SetRewardData (reward);
			// The rank format is applied only when the leaderboard button is shown; otherwise the
			// message appears as given.
			msgText.text = hasLeaderboard ? string.Format(rankStringFormat, message) : message;
			titleText.text = title;

			this.id = id;
		}

		public void UpdateMesaage(string msg)
		{
			// The rank format is applied here whatever ShowReward was given for hasLeaderboard.
			msgText.text = string.Format(rankStringFormat, msg);
		}

		public void ShowLeaderboard(ITrophyLeadboardPlayerData[] rankItems)
		{
			// Showing the leaderboard is handed to the shared final standing popup controller.
			PopupController<Leaderboard.LobbyLeaderboardFinalStandingPopupController>.Instance.ShowLeaderboard(rankItems);
		}
	}
}
