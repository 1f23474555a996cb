// Stand-in for the game's auth and master server: the tutorial's data.
using Calleza.Enums;
using Calleza.Packets;

namespace LocalServer
{
	public static partial class GameData
	{
		// The bowl template of rarity TUTORIAL (BowlTemplates) that the finished tutorial gives.
		public const short TutorialBowl = 8;

		// The first quest, "Proving Grounds" (the client knows it by its id, 501): one battle, for a common bowl. The
		// lobby's callouts lead to it once the tutorial bowl is done.
		public static SM_DAILY_TASK_INFO ProvingGrounds()
		{
			SM_DAILY_TASK_INFO quest = Task(501, DailyTaskPeriod.NONE, 1, SlotBowl);
			quest.type = DailyTaskType.PLAY_BATTLES;
			return quest;
		}
	}
}
