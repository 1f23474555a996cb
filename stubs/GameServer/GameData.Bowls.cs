// Stand-in for the game's auth and master server: the settings of the fish bowls, the daily reward and the offline
// reward: unlock timers kept short so a run sees them end, the daily reward's seven days, the offline reward's bowl.
using System;
using Calleza.Enums;
using Calleza.Packets;

namespace LocalServer
{
	public static partial class GameData
	{
		// A bowl being unlocked is ready after its template's time, or after this many seconds if that is shorter.
		public static int MaxUnlockSec = 20;
		public const short OfflineRewardBowl = 2;
		// Bowls (template ids) a new account finds in its slots at its first login, e.g. EATME_BOWLS=3,4 to try the
		// bowls before a match has won one.
		public static short[] FirstLoginBowls = Array.ConvertAll((Environment.GetEnvironmentVariable("EATME_BOWLS") ?? string.Empty)
			.Split(',', StringSplitOptions.RemoveEmptyEntries), short.Parse);
		// The bowl of each day of the daily reward's week.
		static readonly short[] dailyRewardBowls = { SlotBowl, SlotBowl, 2, 2, 3, 3, 4 };

		public static FishBowlTemplate[] DailyRewards()
		{
			return Array.ConvertAll(dailyRewardBowls, BowlTemplate);
		}

		// Shells to open a bowl now: a share of a shell per minute left (SM_GAME_SETTINGS.OpenFishBowlPerMinuteCost).
		public static int OpenNowCost(int timeLeftSec)
		{
			return (int)Math.Ceiling(TimeSpan.FromSeconds(timeLeftSec).TotalMinutes * Settings().OpenFishBowlPerMinuteCost);
		}

		// A fish part or resource goes to the starter fish's next evolution: item id = (fish id * 10 + evolution) * 10 + rarity.
		public static int PartItemId(FishBowlRewardType type)
		{
			switch (type)
			{
				case FishBowlRewardType.COMMON_FISH_PART: case FishBowlRewardType.COMMON_FISH_RESOURCE: return ItemId(Rarity.COMMON);
				case FishBowlRewardType.UNCOMMON_FISH_PART: case FishBowlRewardType.UNCOMMON_FISH_RESOURCE: return ItemId(Rarity.UNCOMMON);
				case FishBowlRewardType.RARE_FISH_PART: case FishBowlRewardType.RARE_FISH_RESOURCE: return ItemId(Rarity.RARE);
				case FishBowlRewardType.EPIC_FISH_PART: case FishBowlRewardType.EPIC_FISH_RESOURCE: return ItemId(Rarity.EPIC);
				default: return -1;
			}
		}

		static int ItemId(Rarity rarity)
		{
			return (StarterFishId * 10 + 1) * 10 + (int)rarity;
		}
	}
}
