// Stand-in for the game's auth and master server: the tutorial's data.
using Calleza.Enums;
using Calleza.Packets;

namespace LocalServer
{
	public static partial class GameData
	{
		// The bowl template of rarity TUTORIAL (BowlTemplates) that the finished tutorial gives.
		public const short TutorialBowl = 8;
		// The first quest's reward: opens at once, with the two parts the Piranha's next evolution still needs.
		public const short ProvingGroundsBowl = 9;

		// The first quest, "Proving Grounds" (the client knows it by its id, 501): two battles, so that the lobby's callouts
		// introduce it after the first (the quest button opens after one) and point at its reward after the second.
		public static SM_DAILY_TASK_INFO ProvingGrounds()
		{
			return Task(501, DailyTaskPeriod.NONE, DailyTaskType.PLAY_BATTLES, 2, ProvingGroundsBowl);
		}

		// The quest that follows it (id 320 to the client): buy a skin; the lobby's callouts introduce it once the
		// player's first evolution hatches, and lead to the skins.
		public static SM_DAILY_TASK_INFO BuySkinQuest()
		{
			return Task(320, DailyTaskPeriod.NONE, DailyTaskType.BUY_SKIN, 1, SlotBowl);
		}
	}
}
