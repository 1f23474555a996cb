// Stand-in for the game's auth and master server: tasks and quests (sent at login, moved on by a match, a completed
// one's reward bowl paid once on claim), achievement rewards, the update notice and the double-coin day state.
using System;
using System.Collections.Generic;
using Calleza.Enums;
using Calleza.Packets;

namespace LocalServer
{
	public partial class MasterSession
	{
		private void LoginMissions()
		{
			foreach (SM_DAILY_TASK_INFO task in account.Tasks)
			{
				Send(task);
			}
			Send(new SM_DOUBLE_COIN_DAY_STATE { on = GameData.DoubleCoinDay });
			if (GameData.UpdateReward > 0)
			{
				Send(new SM_CLIENT_UPDATE_AVAIL { reward = GameData.UpdateReward });
			}
			if (GameData.UpdateDoneReward > 0 && !account.UpdateRewardPaid)
			{
				account.UpdateRewardPaid = true;
				account.Coins += GameData.UpdateDoneReward;
				Send(new SM_CHIPS_UPDATED { chips = account.Coins });
				Send(new SM_CLIENT_UPDATE_REWARD { reward = GameData.UpdateDoneReward });
			}
		}

		private void On(CM_CLAIM_DAILY_TASK_REWARD claim)
		{
			SM_DAILY_TASK_INFO task = account.Tasks.Find(t => t.taskId == claim.taskId && t.period == claim.period);
			DailyTaskClaimResult result = task == null || task.progress < 0 ? DailyTaskClaimResult.ALREADY_CLAIMED
				: task.progress < task.maxProgress ? DailyTaskClaimResult.NOT_COMPLETED : DailyTaskClaimResult.SUCCESS;
			SM_FISHBOWL_SLOT slot = result == DailyTaskClaimResult.SUCCESS ? account.PutBowl(task.reward.templateId) : null;
			if (result == DailyTaskClaimResult.SUCCESS && slot == null)
			{
				result = DailyTaskClaimResult.NO_FREE_SLOT;
			}
			if (result == DailyTaskClaimResult.SUCCESS)
			{
				if (task.period == DailyTaskPeriod.NONE)
				{
					account.Tasks.Remove(task);
				}
				else
				{
					task.progress = -1;
				}
			}
			Send(new SM_DAILY_TASK_REWARD { taskId = claim.taskId, period = claim.period, result = result });
			if (slot != null)
			{
				Send(slot);
			}
			if (slot != null && task.taskId == GameData.ProvingGrounds().taskId)
			{
				ClaimedProvingGrounds();
			}
		}

		private void On(CM_ACHIEVEMENT_DONE done)
		{
			var rewards = new List<AchievementReward>();
			foreach (AchievementID id in done.achievements)
			{
				if (account.RewardedAchievements.Add(id))
				{
					rewards.Add(new AchievementReward { id = id, chipsReward = GameData.AchievementCoins });
					account.Coins += GameData.AchievementCoins;
				}
			}
			if (rewards.Count > 0)
			{
				Send(new SM_ACHIEVEMENT_REWARD { rewards = rewards.ToArray() });
				Send(new SM_CHIPS_UPDATED { chips = account.Coins });
			}
		}

		// A match moves the unclaimed tasks and quests on: battles played, food eaten, fish eaten.
		private void AfterMatchMissions(MatchSummary match)
		{
			lock (account)
			{
				MoveTasksOn(type => type == DailyTaskType.PLAY_BATTLES ? 1 : type == DailyTaskType.EAT_FOOD ? match.FoodEaten
					: type == DailyTaskType.EAT_FISH ? match.Kills : 0);
			}
		}

		// Moves each unclaimed, unfinished task on by what was done of its type.
		private void MoveTasksOn(Func<DailyTaskType, int> doneOfType)
		{
			foreach (SM_DAILY_TASK_INFO task in account.Tasks)
			{
				int done = doneOfType(task.type);
				if (task.progress >= 0 && task.progress < task.maxProgress && done > 0)
				{
					task.progress = Math.Min(task.maxProgress, task.progress + done);
					Send(task);
				}
			}
		}
	}
}
