/*
 * Queues quest-complete popups and shows them one by one, waiting while a popup is up, a load is
 * in progress or the game-over screen is showing. Queued missions are retried when loading
 * finishes, when game over closes, and when the view asks to close. When the queue is empty, the
 * popup hides and raises OnQuestCompletePopupClosed. Task ids that have been shown are saved to
 * player prefs, so a quest's completion popup appears only once across sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Network.Packets;
using BranoVex.Util;
using EatMe.Config;
using EatMe.Scripts.Util;
using Debug = UnityEngine.Debug;

namespace EatMe.Mission
{
	public class QuestCompletePopupController : PopupViewController<QuestCompletePopupController, IQuestCompletePopupView>
	{
		public event System.Action OnQuestCompletePopupClosed;

		/// <summary>
		/// Task ids whose popup has been shown, kept in a comma-separated player pref.
		/// </summary>
		private readonly HashSet<int> seenCompletedQuests = new HashSet<int>();
		private Queue<Mission> questQueue;
		
		private bool IsEnqeueNeeded
		{
			// While this is true, missions stay in the queue and are not shown.
			get { return isPopupShown || Singleton<LoadingController>.Instance.isLoading ||
				Singleton<EatMe.GameOver.GameOverController>.Instance.IsShowing; } }

        protected override void Awake()
        {
            base.Awake();
			questQueue = new Queue<Mission> ();

            this.View.OnRequestClosePopupEvent += OnRequestClosePopup;

			Singleton<LoadingController>.Instance.OnLoadingFinishedEvent += NextCompletedMission;
			Singleton<EatMe.GameOver.GameOverController>.Instance.OnClosedGameOverEvent += NextCompletedMission;

			LoadSeenQuests();
        }

		#region Actions

		protected void OnRequestClosePopup()
		{
			// Shows the next queued mission in place of the current one when allowed; otherwise
			// the popup is hidden.
			if (!TryNextCompletedMission())
			{
				Hide();
			}
		}

		protected void NextCompletedMission()
		{
			TryNextCompletedMission();
		}

		protected bool TryNextCompletedMission()
		{
			if (!IsEnqeueNeeded && questQueue.Count > 0)
			{
				ShowPopup(questQueue.Dequeue());

				return true;
			}
			return false;
		}
		#endregion

        public override void Hide()
        {
            base.Hide();

			if (OnQuestCompletePopupClosed != null)
			{
				OnQuestCompletePopupClosed();
			}
        }

		/// <summary>
		/// Only call this function when no other popup is shown.
		/// </summary>
		protected void ShowPopup(Mission mission)
		{
			mission.MarkShownQuestCompletePopup();
			View.ShowPopup(mission);
			Show();

			// The id is saved the first time it is shown, so ShowQuestCompletePopup will refuse it
			// later, including after a restart.
			if (!seenCompletedQuests.Contains(mission.TaskId))
			{
				seenCompletedQuests.Add(mission.TaskId);
				UpdateSeenCompleyedQuests();
			}
		}

		public void ShowQuestCompletePopup(Mission mission)
		{
			if (!seenCompletedQuests.Contains(mission.TaskId))
			{
				// The same mission is not queued twice; an already seen or already queued mission
				// is only logged.
				if (!questQueue.Contains(mission))
				{
					questQueue.Enqueue(mission);
				}
				else
				{
					Debug.LogFormat("Failed to enqueue ShowQuestCompletePopup. Giving mission was enqueued : {0} ( {1} )", mission.TaskId, mission.TaskName);
				}
			}
			else
			{
				Debug.LogFormat("Couldn't ShowQuestCompletePopup. Giving mission was seen before : {0} ( {1} )", mission.TaskId, mission.TaskName);
			}
			// Runs in every case, so a call also gives missions queued earlier a chance to show.
			NextCompletedMission();
		}

		private void LoadSeenQuests()
		{
			string[] seenQuestIds = MonoSingleton<ConfigService>.Instance.GetPlayerPref(ConfigNames.SEEN_COMPLETED_QUESTS, string.Empty).Split(','); // Assume it never be null!
			foreach (string idStr in seenQuestIds)
			{
				int id = 0;
				// Entries that do not parse are skipped without a log.
				if (int.TryParse(idStr, out id))
				{
					seenCompletedQuests.Add(id);
				}
			}
		}

		private void UpdateSeenCompleyedQuests()
		{	
			MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.SEEN_COMPLETED_QUESTS, string.Join(",", seenCompletedQuests.Select(q => q.ToString()).ToArray()));
		}
	}
}
