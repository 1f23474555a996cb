// Stand-in for the game's auth and master server: one player's state, kept in memory, and the packets built from it.
using System;
using System.Collections.Generic;
using System.Linq;
using Calleza.Enums;
using Calleza.Packets;

namespace LocalServer
{
	public class Account
	{
		public class Fish
		{
			public sbyte Id;
			public sbyte SkinId;
			public int Exp;
			public sbyte Level;
			public readonly FishEvolutionState[] Evolutions = new FishEvolutionState[GameData.EvolutionCount];
			public readonly long[] BreedingEndsMs = new long[GameData.EvolutionCount];
			public readonly List<sbyte> BoughtSkins = new List<sbyte>();
		}

		public class Slot
		{
			public FishBowlSlotState State = FishBowlSlotState.EMPTY;
			public short TemplateId = 1;
			public DateTime UnlockEndsAt;
		}

		public class DailyTask
		{
			public int Id;
			public DailyTaskPeriod Period;
			public DailyTaskType Type;
			public int Progress;
			public int MaxProgress;
			public short RewardTemplateId;
			public DateTime Started;
		}

		public readonly long Id;
		public readonly DateTime Registered;
		public string Name;
		public string FacebookId;
		public string Token;
		public long Coins = 500;
		public int Shells = 20;
		public int GamesPlayed, GamesWon, LastGameScore, BestScore, Trophies, BestTrophies, TopOneCount, OpenedBowls;
		public sbyte Stars;
		public bool ReceivedFbConnectBonus;
		public int LoginDays;
		public DateTime LastLoginDay;
		public int DailyRewardsClaimed;
		public DateTime LastDailyRewardDay;
		public sbyte SelectedFish;
		public readonly SortedDictionary<sbyte, Fish> Fishes = new SortedDictionary<sbyte, Fish>();
		public readonly SortedDictionary<short, short> Items = new SortedDictionary<short, short>();
		public readonly Slot[] Slots = new Slot[GameData.SlotCount];
		public readonly List<DailyTask> Tasks = new List<DailyTask>();

		public Account(long id, DateTime now)
		{
			Id = id;
			Registered = now;
			Name = "Guest" + id;
			for (int i = 0; i < Slots.Length; i++)
			{
				Slots[i] = new Slot();
			}
			Fish first = new Fish { Id = 0 };
			first.Evolutions[0] = FishEvolutionState.UNLOCKED;
			first.Evolutions[1] = FishEvolutionState.LOCKED;
			Fishes[first.Id] = first;
			Items[GameData.TicketItemId] = 1;
			Tasks.Add(new DailyTask { Id = 1, Period = DailyTaskPeriod.DAILY, Type = 0, MaxProgress = 3, RewardTemplateId = GameData.DailyTaskBowl });
			Tasks.Add(new DailyTask { Id = 2, Period = DailyTaskPeriod.WEEKLY, Type = 0, MaxProgress = 20, RewardTemplateId = GameData.WeeklyTaskBowl });
		}

		// Counts consecutive login days and starts a new daily or weekly task period when the old one is over.
		public void OnLogin(DateTime now)
		{
			if (LastLoginDay != now.Date)
			{
				LoginDays = LastLoginDay == now.Date.AddDays(-1) ? LoginDays + 1 : 1;
				LastLoginDay = now.Date;
			}
			foreach (DailyTask task in Tasks)
			{
				DateTime start = task.Period == DailyTaskPeriod.WEEKLY ? now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7)) : now.Date;
				if (task.Started != start)
				{
					task.Started = start;
					task.Progress = 0;
				}
			}
		}

		public long Epoch(DateTime time)
		{
			return new DateTimeOffset(time, TimeSpan.Zero).ToUnixTimeMilliseconds();
		}

		public EatMePlayerStatsPD Stats()
		{
			return new EatMePlayerStatsPD
			{
				gamesPlayed = GamesPlayed, gamesWon = GamesWon, consecutiveLoginDays = LoginDays, registrationDate = Epoch(Registered),
				highestChipsLevel = Coins, lastGameScore = LastGameScore, bestScore = BestScore, trophies = Trophies, bestTrophies = BestTrophies,
				topOneCnt = TopOneCount
			};
		}

		public SM_PLAYER_INFO PlayerInfo()
		{
			return new SM_PLAYER_INFO
			{
				playerStats = Stats(), displayAds = true, playerId = Id, chips = Coins, receivedFbConnectBonus = ReceivedFbConnectBonus,
				premiumCurrency = Shells, playerName = Name, totalOpenedFishbowls = OpenedBowls, awards = Stars
			};
		}

		public SM_PROFILE_RESPONSE Profile()
		{
			Fish selected = Fishes[SelectedFish];
			return new SM_PROFILE_RESPONSE
			{
				publicInfo = new EMPublicPlayerInfoPD
				{
					uniqueId = Id, displayName = Name, facebookId = FacebookId, chips = Coins, selectedFish = SelectedFish, fishSkinId = selected.SkinId,
					collectedFishes = Fishes.Values.Where(f => f.Evolutions[0] == FishEvolutionState.UNLOCKED).Select(f => f.Id).ToArray()
				},
				stats = Stats()
			};
		}

		public SM_FISHBOWL_SLOT BowlSlot(sbyte slotId, DateTime now)
		{
			Slot slot = Slots[slotId];
			return new SM_FISHBOWL_SLOT
			{
				slotId = slotId, state = slot.State, item = GameData.BowlTemplate(slot.TemplateId),
				stateChangeTimeLeftSec = slot.State == FishBowlSlotState.UNLOCKING ? Math.Max(0, (int)Math.Ceiling((slot.UnlockEndsAt - now).TotalSeconds)) : 0,
				mayOpenByVideo = slot.State != FishBowlSlotState.EMPTY
			};
		}

		public SM_FISH_INFO FishInfo(Fish fish)
		{
			SM_FISH_EVOLUTION_INFO[] evolutions = new SM_FISH_EVOLUTION_INFO[GameData.EvolutionCount];
			for (int e = 0; e < evolutions.Length; e++)
			{
				evolutions[e] = new SM_FISH_EVOLUTION_INFO
				{
					evolution = (sbyte)e, data = GameData.Fish(fish.Id, e), unlockCosts = GameData.UnlockCosts(fish.Id, e),
					fishState = fish.Evolutions[e], fishFinishedBreedingTimeMs = fish.BreedingEndsMs[e]
				};
			}
			return new SM_FISH_INFO
			{
				fishId = fish.Id, skinId = fish.SkinId, exp = fish.Exp, fishLvl = fish.Level, rarity = Rarity.COMMON,
				lvlInfos = GameData.FishLevels(), evolutions = evolutions
			};
		}

		public SM_FISH_COLLECTION FishCollection()
		{
			return new SM_FISH_COLLECTION { fishes = Fishes.Values.Select(FishInfo).ToArray() };
		}

		public SM_BOUGHT_SKINS BoughtSkins()
		{
			return new SM_BOUGHT_SKINS { skins = Fishes.Values.SelectMany(f => f.BoughtSkins.Select(s => new SM_BOUGHT_SKIN { fishId = f.Id, skinId = s })).ToArray() };
		}

		public SM_DAILY_TASK_INFO TaskInfo(DailyTask task)
		{
			return new SM_DAILY_TASK_INFO
			{
				taskId = task.Id, fishId = -1, period = task.Period, type = task.Type, reward = GameData.BowlTemplate(task.RewardTemplateId),
				progress = task.Progress, maxProgress = task.MaxProgress
			};
		}

		public SM_TOURNAMENT_INFO TournamentInfo(DateTime now)
		{
			DateTime seasonEnd = now.Date.AddDays(7 - ((int)now.DayOfWeek + 6) % 7);
			return new SM_TOURNAMENT_INFO { registered = false, tournamentSeasonEndTimestamp = Epoch(seasonEnd), awards = Stars };
		}

		// A seven-day cycle of rewards; one may be claimed per day (mayClaimDay -1 once today's is claimed).
		public SM_DAILY_REWARD_INFO DailyRewardInfo(DateTime now)
		{
			bool claimedToday = LastDailyRewardDay == now.Date;
			int today = (DailyRewardsClaimed - (claimedToday ? 1 : 0)) % GameData.DailyRewardDays;
			DateTime cycleStart = now.Date.AddDays(-today);
			FishBowlTemplate[] rewards = new FishBowlTemplate[GameData.DailyRewardDays];
			for (int i = 0; i < rewards.Length; i++)
			{
				rewards[i] = GameData.BowlTemplate((short)(GameData.FirstDailyRewardBowl + i));
			}
			return new SM_DAILY_REWARD_INFO
			{
				loginDays = (sbyte)Math.Min(LoginDays, sbyte.MaxValue), mayClaimDay = claimedToday ? (sbyte)-1 : (sbyte)today, rewards = rewards,
				startDate = cycleStart.ToString("yyyy-MM-dd"), endDate = cycleStart.AddDays(GameData.DailyRewardDays - 1).ToString("yyyy-MM-dd")
			};
		}
	}
}
