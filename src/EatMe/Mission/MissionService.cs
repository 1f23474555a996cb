/*
 * Keeps the client's quests and its daily and weekly missions in step with server packets, and
 * decides when mission popups appear. Each SM_DAILY_TASK_INFO packet becomes a Mission object. A
 * quest (period NONE) goes into quests, and a daily or weekly mission replaces the entry for its
 * period. Both are also indexed by task id in allMissions, so reward replies can find them. Seen
 * state is kept in player prefs and feeds each mission's "new" flag. Until the game state leaves
 * OFFLINE, incoming tasks only record tutorial progress; after that they raise the update events
 * and may queue quest-complete popups.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using BranoVex.Network;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Network.Packets;
using BranoVex.Util;
using EatMe.GameState;
using EatMe.Config;
using EatMe.Tutorial;
using SmartLocalization;
using EatMe.Scripts.Util;
using EatMe.Analytics;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Mission
{
	public class MissionService : Singleton<MissionService>
	{
		private const string MISSION_NAME_FORMAT = "MissionName_{0}";
		private const string MISSION_DESEC_FORMAT = "MissionDescription_{0}";
		private const string MISSION_TOOLTIP_FORMAT = "MissionToolTip_{0}";

		private const string MISSION_DAILY_SEENID = "Mission_Daily_seenID";
		private const string MISSION_WEEKLY_SEENID = "Mission_Weekly_seenID";
		public event System.Action OnQuestStatesUpdated;
		public event System.Action OnDailyTaskUpdated;

		/// <summary>
		/// Holds at most one mission per period, replaced whenever a newer task for that period
		/// arrives.
		/// </summary>
		private readonly Dictionary<DailyTaskPeriod, Mission> missionPeriodLists = new Dictionary<DailyTaskPeriod, Mission>();

        private readonly Dictionary<int, Mission> quests = new Dictionary<int, Mission>();

		/// <summary>
		/// The all missions include quest , daily and weekly
		/// </summary>
		private readonly Dictionary<int, Mission> allMissions = new Dictionary<int, Mission>();
		/// <summary>
		/// Ids of quests the player has viewed, loaded from player prefs at init and written back
		/// when the quest popup closes.
		/// </summary>
		private HashSet<int> seenQuests = new HashSet<int>();

		/// <summary>
		/// These flags make sure the completed-task popup opens once per completion within this
		/// service's lifetime, not on every lobby entry.
		/// </summary>
		private bool isDailyTaskShown;
		private bool isWeeklyTaskShown;

		/// <summary>
		/// Set only in OnJoinedLobby; it is true for every game state except OFFLINE.
		/// </summary>
		private bool isGameLoaded;

		public bool IsAllTaskCompleted { get {
			// Counts period missions whose Progress is not -1, so this is true when every period
			// mission has Progress -1, or when none has arrived yet.
			return missionPeriodLists.Values.Count(m => m.Progress != -1) == 0;
		}}

		protected override void OnInitialized() {
			base.OnInitialized ();

			Singleton<GameState.GameStateService>.Instance.OnGameStateUpdated += OnJoinedLobby;

			Server.INSTANCE.RegisterPacketListeners(this);

			LoadSeenQuests();

			PopupController<QuestPopupController>.Instance.OnRequestClaimQuest += (questId) => {
				ClaimDailyTaskReward(questId, DailyTaskPeriod.NONE);

			};

			BranoVex.Util.PopupController<QuestPopupController>.Instance.OnClosedEvent += UpdateSeenQuests;
			PopupController<MissionPopupController>.Instance.OnCloseMissionPopup += UpdateSeenDailyTask;

			// A claimed count above zero means the claim tutorial has already happened, so it is
			// marked finished at startup.
			if (GetClaimedQuestCount() > 0) {
				Singleton<TutorialStateService>.Instance.FinishLobbyQuestClaimTutorial();
			}
		}

		private void LoadSeenQuests()
		{
			// Ids are stored comma-separated; an entry that does not parse is logged and skipped,
			// not added.
			string[] seenQuestIds = MonoSingleton<ConfigService>.Instance.GetPlayerPref(ConfigNames.SEEN_QUESTS, string.Empty).Split(','); // Assume it never be null!
			foreach (string idStr in seenQuestIds) {
				int id = 0;
				if (int.TryParse (idStr, out id)) {
					seenQuests.Add (id);
				} else {
					Debug.LogWarningFormat ("==== Failed parse questId : {0} ===", idStr);
				}
			}
		}

		private void UpdateSeenQuests()
		{
			// Only quests not seen before are recorded and reported to analytics, so each quest id
			// is reported once until the pref is cleared.
			foreach (Mission mission in quests.Values) {
				if (!seenQuests.Contains (mission.TaskId)) {
					seenQuests.Add (mission.TaskId);

					Singleton<AnalyticsService>.Instance.StartEvent(ClientAnalyticEvent.MISSION.ToString(), mission.Period.ToString(), mission.TaskName);

					mission.UnmarkNew ();
					Debug.Log ("====>QUEST UnCheck :: " + mission.TaskId);

				}
			}

			BroadcastQuestUpdate();

			// Saves the whole set again, joined with commas, in the same format LoadSeenQuests
			// reads.
			MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.SEEN_QUESTS, string.Join(",", seenQuests.Select(q => q.ToString()).ToArray()));

		}
		private void UpdateSeenDailyTask()
		{
			// Requires that both a DAILY and a WEEKLY mission have been received; otherwise the
			// dictionary indexer throws.
			missionPeriodLists[DailyTaskPeriod.DAILY].UnmarkNew();
			missionPeriodLists[DailyTaskPeriod.WEEKLY].UnmarkNew();

            // Storing the current task ids makes a later packet with the same id arrive with "new"
            // cleared, while a different id shows as new.
            PlayerPrefs.SetInt (MissionService.MISSION_DAILY_SEENID, missionPeriodLists[DailyTaskPeriod.DAILY].TaskId);
			PlayerPrefs.SetInt (MissionService.MISSION_WEEKLY_SEENID, missionPeriodLists[DailyTaskPeriod.WEEKLY].TaskId);
		}

		private void OnJoinedLobby(Calleza.Enums.GameState gameState)
		{
			Mission completedMission = missionPeriodLists.Values.FirstOrDefault(m => m.Completed);
			bool isDalyCompleted  = missionPeriodLists.ContainsKey(DailyTaskPeriod.DAILY) && missionPeriodLists[DailyTaskPeriod.DAILY].Completed;
			bool isWeeklyCompleted = missionPeriodLists.ContainsKey(DailyTaskPeriod.WEEKLY) && missionPeriodLists[DailyTaskPeriod.WEEKLY].Completed;

			// All popups and broadcasts below run only on entering LOBBY, and the daily popup also
			// waits until the lobby tutorial is done.
			if (gameState == Calleza.Enums.GameState.LOBBY)
			{
				if (Singleton<TutorialStateService>.Instance.IsLobbyTutorialCompleted)
				{
					if (( isDalyCompleted && !isDailyTaskShown )|| (isWeeklyCompleted && !isWeeklyTaskShown ))
					{
						if (isDalyCompleted)
							isDailyTaskShown = true;
						if (isWeeklyCompleted)
							isWeeklyTaskShown = true;
						ShowDailyTaskPopup();
					}
				}

				BoardcastDailyTaskUpdate();
				BroadcastQuestUpdate();

                // Completed quests that have not been claimed are queued, with tutorial quests
                // first.
                TryShowQuestCompletePopup(quests.Values.Where(quest => quest.Completed).ToArray());
			}
			isGameLoaded = gameState != Calleza.Enums.GameState.OFFLINE;
		}

		public void TryQueueToShowPopup ()
		{
			Debug.Log ("==== TryQueueToShowPopup ====");

		}

		public void ShowDailyTaskPopup()
		{
			Mission completedMission = missionPeriodLists.Values.FirstOrDefault(m => m.Completed);

			// The third argument is the id of the first completed period mission, or -1 when none
			// is completed.
			PopupController<MissionPopupController>.Instance.Show(missionPeriodLists[DailyTaskPeriod.DAILY], 
				missionPeriodLists[DailyTaskPeriod.WEEKLY], 
				completedMission != null ? completedMission.TaskId : -1);
		}

		public void ShowQuestPopup()
		{
			Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.VIEW_QUESTS);
			PopupController<QuestPopupController>.Instance.Show();
		}

		public bool HasBuySkinQuest()
		{
			return quests.Values.Any(q => q.IsBuySkinQuest && !q.HasClaimed);
		}

		public bool HasTutorialQuest()
		{
			return quests.Values.Any(q => q.IsTutorialQuest && !q.HasClaimed); // ignore Misson Daiy or weekly
		}

		public bool HasQuestsToClaim()
		{
			return quests.Values.Any(q => q.Completed && !q.HasClaimed);
		}

		public int GetQuestsCount()
		{
			return quests.Count;
		}

		public bool HasNewQuests()
		{
			return quests.Values.Any(q => !seenQuests.Contains(q.TaskId));
		}

		/// <summary>
		/// return Client config get ConfigNames.CLAIM_QUESTS_COUNT
		/// </summary>
		public int GetClaimedQuestCount()
		{
			return MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.CLAIM_QUESTS_COUNT);
		}

		/// <summary>
		/// The default NONE, or any other type not listed, returns null. With ignoreHasClaimed
		/// true, claimed quests can also be returned.
		/// </summary>
		public Mission GetTutorialQuest(TutorialQuestType type = TutorialQuestType.NONE, bool ignoreHasClaimed = false)
		{
			switch (type)
			{
			case TutorialQuestType.COMPLETE_EVO:
				return quests.Values.FirstOrDefault(q => q.IsCompleteEvoTutorialQuest && (!q.HasClaimed || ignoreHasClaimed));
			case TutorialQuestType.PROVING_GROUNDS_I:
				return quests.Values.FirstOrDefault(q => q.IsProvingGrounds1 && (!q.HasClaimed || ignoreHasClaimed));
			case TutorialQuestType.BUY_SKIN:
				return quests.Values.FirstOrDefault(q => q.IsBuySkinQuest && (!q.HasClaimed || ignoreHasClaimed));
			case TutorialQuestType.PROVING_GROUNDS_II:
				return quests.Values.FirstOrDefault(q => q.IsProvingGrounds2 && (!q.HasClaimed || ignoreHasClaimed));
			default:
				return null;
			}
		}

		public Mission[] GetQuestMisions()
		{
			return quests.Values.Where(q => !q.HasClaimed).ToArray();
		}

		[PacketListener]
		private void OnReceivedTaskInfo(SM_DAILY_TASK_INFO dailyTaskInfo)
		{
			// The name text is looked up by task id, while the description and tooltip are looked
			// up by task type, so tasks of one type share text.
			string taskNameKey = LanguageManager.Instance.GetTextValue(string.Format(MISSION_NAME_FORMAT, dailyTaskInfo.taskId));
			string taskDescKey = LanguageManager.Instance.GetTextValue(string.Format(MISSION_DESEC_FORMAT, dailyTaskInfo.type));
			string tooltipKey = LanguageManager.Instance.GetTextValue(string.Format(MISSION_TOOLTIP_FORMAT, dailyTaskInfo.type));

			// With no localized description, the fallback text still has a {0} so the Format call
			// below has somewhere to put maxProgress.
			if (string.IsNullOrEmpty(taskDescKey))
				taskDescKey = "Not supported task type: " + dailyTaskInfo.type + " {0}";

			Debug.LogFormat("======> Mission Name Key : {0} | Mission Desc Key : {1} ====", taskNameKey, taskDescKey);

			// The "new" flag depends on the period. A quest is new if its id is not in seenQuests.
			// A daily or weekly mission is new if its id differs from the stored seen id, e.g.
			// stored 42 and packet 43 means new.
			Mission mission = new Mission(dailyTaskInfo,
				taskNameKey,
				string.Format(taskDescKey, dailyTaskInfo.maxProgress),
                tooltipKey,
				(dailyTaskInfo.period == DailyTaskPeriod.NONE)
				? !seenQuests.Contains(dailyTaskInfo.taskId) 
				: ((dailyTaskInfo.period == DailyTaskPeriod.DAILY) 
				? dailyTaskInfo.taskId != PlayerPrefs.GetInt( MISSION_DAILY_SEENID)
				: dailyTaskInfo.taskId != PlayerPrefs.GetInt( MISSION_WEEKLY_SEENID)));

			if (dailyTaskInfo.period == DailyTaskPeriod.NONE)
			{
				// An existing quest is updated in place and kept, so the object other code already
				// holds, for example one waiting in the popup queue, stays the one in the
				// dictionary.
				if (quests.ContainsKey(dailyTaskInfo.taskId))
				{
					var existingQuest = quests[mission.TaskId];
					existingQuest.UpdateMission(mission);
					mission = existingQuest;
				}
			} 

			if (mission.Period == DailyTaskPeriod.NONE) {
				quests [mission.TaskId] = mission;
			} else {
				missionPeriodLists [dailyTaskInfo.period] = mission;
			}

			// all missions
			allMissions[dailyTaskInfo.taskId] = mission;

			// Before the game leaves OFFLINE, only ProvingGrounds1 is checked, to record how far
			// the lobby quest tutorial got; broadcasts wait for OnJoinedLobby.
			if (isGameLoaded)
			{
				BroadcastQuestUpdate();
				TryShowQuestCompletePopup(mission);
			}
			else
			{
				// Memoize tutorial quest status.
				if (mission.IsProvingGrounds1)
				{
					if (mission.HasClaimed)
					{
						Singleton<TutorialStateService>.Instance.FinishLobbyQuestClaimTutorial();
					}
					else if (mission.Completed)
					{
						Singleton<TutorialStateService>.Instance.FinishLobbyQuestIntroTutorial();
					}
				}
			}
		}

		[PacketListener]
		private void OnReceiveDialyTaskReward(SM_DAILY_TASK_REWARD rewardInfo)
		{
			// Failed claims change nothing. On success, the task id must still be in allMissions,
			// or the indexer throws.
			if (rewardInfo.result == DailyTaskClaimResult.SUCCESS)
			{
				var mission = allMissions[rewardInfo.taskId];
				// A claimed quest is dropped from both dictionaries and the claimed-quest count
				// goes up. A period mission stays and is only marked complete.
				if (mission.Period == DailyTaskPeriod.NONE) {
					quests.Remove (mission.TaskId);
					allMissions.Remove (rewardInfo.taskId);
					MonoSingleton<ConfigService>.Instance.SetPlayerPref (ConfigNames.CLAIM_QUESTS_COUNT, this.GetClaimedQuestCount () + 1);
				} else {
					mission.MarkComplete ();
				}

				Singleton<AnalyticsService>.Instance.SendProgressionEvent(ClientAnalyticEvent.MISSION, mission.Period.ToString(), mission.TaskName, true);

				BoardcastDailyTaskUpdate();
				BroadcastQuestUpdate();
			}
		}

		public void ClaimDailyTaskReward(int taskId, DailyTaskPeriod period)
		{
			// Only sends the request; the state changes when the server's SM_DAILY_TASK_REWARD
			// arrives in OnReceiveDialyTaskReward.
			Server.INSTANCE.SendPacket(new CM_CLAIM_DAILY_TASK_REWARD() { taskId = taskId, period = period });
		}

		private void BroadcastQuestUpdate()
		{
			if (OnQuestStatesUpdated != null)
			{
				OnQuestStatesUpdated();
			}
		}

		private void BoardcastDailyTaskUpdate()
		{
			if (OnDailyTaskUpdated != null) {
				OnDailyTaskUpdated ();
			}
		}

		private void TryShowQuestCompletePopup(Mission mission)
		{
			if (mission != null 
				&& mission.IsQuestMission	// Don't show missing claim popup when getting Daily Task
				&& mission.Completed 
				&& !mission.IsShownQuestComplete 
				&& !mission.HasClaimed)
			{
				PopupController<QuestCompletePopupController>.Instance.ShowQuestCompletePopup(mission);
			}
		}
        private void TryShowQuestCompletePopup(Mission[] missions)
        {
            var sortedMissions = missions.ToList();
            // Comparing b to a sorts descending on IsTutorialQuest, so tutorial quests are queued
            // before the others.
            sortedMissions.Sort((a, b) => b.IsTutorialQuest.CompareTo(a.IsTutorialQuest));

            foreach(var m in sortedMissions) TryShowQuestCompletePopup(m);

        }
	}
}
