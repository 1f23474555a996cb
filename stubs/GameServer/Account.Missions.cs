// Stand-in for the game's auth and master server: the player's tasks and quests with their progress (-1 once a task's
// reward is claimed; a claimed quest is gone), the achievements already rewarded, and whether the update reward is paid.
using System.Collections.Generic;
using Calleza.Enums;
using Calleza.Packets;

namespace LocalServer
{
	public partial class Account
	{
		public readonly List<SM_DAILY_TASK_INFO> Tasks = GameData.Missions();
		public readonly HashSet<AchievementID> RewardedAchievements = new HashSet<AchievementID>();
		public bool UpdateRewardPaid;
	}
}
