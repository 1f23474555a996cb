// Stand-in for the game's auth and master server: the server-side game definitions (settings, fish bowl templates,
// the fish's evolution data and skill, the daily and weekly task) that the login sequence carries to the client.
using Calleza.Enums;
using Calleza.Packets;

namespace LocalServer
{
	public static partial class GameData
	{
		public const int SlotCount = 5;
		public const sbyte StarterFishId = 0;
		public const short SlotBowl = 1, DailyTaskBowl = 20, WeeklyTaskBowl = 21, TicketItemId = 30000;

		// friendsPopupChance and noFriendsPopupChance: the post-battle friend suggestion's chance in percent, from the tenth match.
		public static SM_GAME_SETTINGS Settings()
		{
			return new SM_GAME_SETTINGS
			{
				DefaultAlwaysMove = true, DefaultShowButtons = true, DefaultControlsJoystick = true,
				DefaultMusicVol = 1f, DefaultSoundVol = 1f, ShowAddEventIntervalSec = 300, PoorConnectionMs = 400,
				FBConnectBonus = 100, OpenFishBowlPerMinuteCost = 0.25f, referralLimit = 5, continueCountdownSec = 10,
				fbFriendsLimit = 50, fbFriendInviteChipReward = 20, coinsForWatchingVideo = 20, shellsForWatchingVideo = 2,
				fbFriendInvitePremiumReward = 1, pooTutorialOn = true, ClaimFishPerMinuteCost = 0.25f,
				maxTournamentTickets = 3, watchingVideoDailyLimit = 5, friendsPopupChance = 100, noFriendsPopupChance = 100
			};
		}

		public static FishBowlTemplate[] BowlTemplates()
		{
			return new[]
			{
				Bowl(SlotBowl, FishBowlRarity.COMMON, 5 * 60, Reward(FishBowlRewardType.GOLD, 20, 40), Reward(FishBowlRewardType.COMMON_FISH_PART, 1, 3)),
				Bowl(2, FishBowlRarity.UNCOMMON, 15 * 60, Reward(FishBowlRewardType.GOLD, 40, 80), Reward(FishBowlRewardType.UNCOMMON_FISH_PART, 1, 3)),
				Bowl(3, FishBowlRarity.RARE, 60 * 60, Reward(FishBowlRewardType.GOLD, 80, 160), Reward(FishBowlRewardType.RARE_FISH_PART, 1, 3)),
				Bowl(4, FishBowlRarity.EPIC, 3 * 60 * 60, Reward(FishBowlRewardType.GOLD, 160, 320), Reward(FishBowlRewardType.EPIC_FISH_PART, 1, 2)),
				Bowl(5, FishBowlRarity.GIANT_TANK, 4 * 60 * 60, Reward(FishBowlRewardType.GOLD, 300, 500), Reward(FishBowlRewardType.RARE_FISH_PART, 2, 4)),
				Bowl(6, FishBowlRarity.MAGICAL_TANK, 6 * 60 * 60, Reward(FishBowlRewardType.PREMIUM_CURRENCY, 5, 10), Reward(FishBowlRewardType.EPIC_FISH_PART, 1, 3)),
				Bowl(7, FishBowlRarity.SUPER_MAGICAL_TANK, 8 * 60 * 60, Reward(FishBowlRewardType.PREMIUM_CURRENCY, 10, 20), Reward(FishBowlRewardType.EPIC_FISH_PART, 2, 4)),
				Bowl(8, FishBowlRarity.TUTORIAL, 5, Reward(FishBowlRewardType.COMMON_FISH_PART, 1, 1)),
				Bowl(ProvingGroundsBowl, FishBowlRarity.DAILY_TASK, 0, Reward(FishBowlRewardType.COMMON_FISH_PART, 2, 2)),
				Bowl(DailyTaskBowl, FishBowlRarity.DAILY_TASK, 0, Reward(FishBowlRewardType.GOLD, 50, 50)),
				Bowl(WeeklyTaskBowl, FishBowlRarity.DAILY_TASK, 0, Reward(FishBowlRewardType.GOLD, 200, 200), Reward(FishBowlRewardType.PREMIUM_CURRENCY, 5, 5))
			};
		}

		// Daily (ranking 1) and weekly (ranking 2) trophy boards and the tournament (group 1) for each tier (a bowl better
		// each tier up): places 1, 2-3, 4-10.
		public static LeaderboardRewardInfo[] LeaderboardRewards()
		{
			var rewards = new System.Collections.Generic.List<LeaderboardRewardInfo>();
			int[][] places = { new[] { 1, 1 }, new[] { 2, 3 }, new[] { 4, 10 } };
			foreach (sbyte[] board in new[] { new sbyte[] { 0, 1, 0 }, new sbyte[] { 0, 2, 0 }, new sbyte[] { 1, 0, 1 }, new sbyte[] { 1, 0, 2 }, new sbyte[] { 1, 0, 3 } })
				for (int i = 0; i < places.Length; i++)
					rewards.Add(new LeaderboardRewardInfo { groupId = board[0], rankingType = board[1], tier = board[2], posStart = places[i][0], posEnd = places[i][1], reward = BowlTemplate((short)(4 - i + System.Math.Max(0, board[2] - 1))), awards = board[0] == 1 ? (sbyte)(3 - i) : (sbyte)0 });
			return rewards.ToArray();
		}

		public static FishBowlTemplate BowlTemplate(short templateId)
		{
			return System.Array.Find(BowlTemplates(), t => t.templateId == templateId);
		}

		public static SM_DAILY_TASK_INFO Task(int id, DailyTaskPeriod period, int maxProgress, short rewardTemplateId)
		{
			return new SM_DAILY_TASK_INFO { taskId = id, fishId = -1, period = period, reward = BowlTemplate(rewardTemplateId), maxProgress = maxProgress };
		}

		static FishData Fish(int evolution)
		{
			return new FishData
			{
				speed = 10f - evolution, turningSpeed = 360f, splitDistance = 2f, evolutionFoodCost = (short)(20 * (evolution + 1)),
				maxFoodCount = (short)(100 * (evolution + 1)), respawnFoodCount = 5, soundFxLvl = (sbyte)evolution, respawnTime = 3,
				skill = new SM_SKILL_INFO
				{
					skillId = (short)(StarterFishId * 10 + evolution), skillLvl = (sbyte)(evolution + 1), name = SkillType.POO.ToString(), description = string.Empty,
					skillType = SkillType.POO, foodCost = 2, foodCostMod = 0.1f, cooldownMs = 5000 - 1000 * evolution,
					statType = SkillStatType.EFFECT_TIME, statValue = 2f + evolution, statType2 = SkillStatType.SIZE, statValue2 = 1f + 0.5f * evolution
				}
			};
		}

		static FishBowlTemplate Bowl(short id, FishBowlRarity rarity, int unlockSec, params FishBowlReward[] rewards)
		{
			return new FishBowlTemplate { templateId = id, rarity = rarity, totalUnlockTimeSec = unlockSec, rewards = rewards };
		}

		static FishBowlReward Reward(FishBowlRewardType type, short min, short max)
		{
			return new FishBowlReward { type = type, min = min, max = max };
		}
	}
}
