// Stand-in for the game's auth and master server: the daily and weekly task, the quests, the achievement reward and
// the settings of the missions' job. A setting comes from the environment, so a run can show what it drives:
// EATME_MISSIONS_PROGRESS (a new account's tasks and quests start with this much progress), EATME_UPDATE_REWARD (coins
// an update would bring: the update notice at login), EATME_UPDATE_DONE_REWARD (coins paid once for an update done) and
// EATME_DOUBLE_COIN_DAY (1: double-coin day is on).
using System;
using System.Collections.Generic;
using Calleza.Enums;
using Calleza.Packets;

namespace LocalServer
{
	public static partial class GameData
	{
		public static int MissionsProgressAtStart = MissionSetting("EATME_MISSIONS_PROGRESS");
		public static int UpdateReward = MissionSetting("EATME_UPDATE_REWARD");
		public static int UpdateDoneReward = MissionSetting("EATME_UPDATE_DONE_REWARD");
		public static bool DoubleCoinDay = MissionSetting("EATME_DOUBLE_COIN_DAY") == 1;
		public const int AchievementCoins = 50;

		// One DAILY and one WEEKLY task (the client's task popup needs both), then the quests (period NONE).
		public static List<SM_DAILY_TASK_INFO> Missions()
		{
			var tasks = new List<SM_DAILY_TASK_INFO>
			{
				Task(1, DailyTaskPeriod.DAILY, DailyTaskType.PLAY_BATTLES, 3, DailyTaskBowl),
				Task(2, DailyTaskPeriod.WEEKLY, DailyTaskType.EAT_FOOD, 300, WeeklyTaskBowl),
				Task(101, DailyTaskPeriod.NONE, DailyTaskType.EAT_FISH, 5, 2),
				Task(102, DailyTaskPeriod.NONE, DailyTaskType.EAT_FOOD, 100, 3)
			};
			tasks.ForEach(t => t.progress = Math.Min(MissionsProgressAtStart, t.maxProgress));
			return tasks;
		}

		static SM_DAILY_TASK_INFO Task(int id, DailyTaskPeriod period, DailyTaskType type, int maxProgress, short rewardTemplateId)
		{
			SM_DAILY_TASK_INFO task = Task(id, period, maxProgress, rewardTemplateId);
			task.type = type;
			return task;
		}

		static int MissionSetting(string variable)
		{
			return int.TryParse(Environment.GetEnvironmentVariable(variable), out int value) ? value : 0;
		}
	}
}
