// Stand-in for the game's auth and master server: the player's bowl timers and fish parts, the daily reward and the
// offline reward, and the rules that change them.
using System;
using System.Collections.Generic;
using Calleza.Enums;
using Calleza.Packets;

namespace LocalServer
{
	public partial class Account
	{
		// When the bowl of each unlocking slot is ready.
		public readonly DateTime[] UnlockEnds = new DateTime[GameData.SlotCount];
		// Fish parts and resources by item id.
		public readonly Dictionary<short, short> Items = new Dictionary<short, short>();
		public int DailyRewardsClaimed;
		public DateTime LastDailyRewardClaim = DateTime.MinValue;
		public DateTime LastLogin = DateTime.MinValue;
		public sbyte LoginDays;
		public bool OfflineRewardClaimed;
		public bool FirstBowlsGiven;
		private readonly Random random = new Random();

		public long OfflineRewardId { get { return Id * 100 + 1; } }

		// The slot with its time left now.
		public SM_FISHBOWL_SLOT Slot(int slotId)
		{
			SM_FISHBOWL_SLOT slot = Slots[slotId];
			if (slot.state == FishBowlSlotState.UNLOCKING)
			{
				slot.stateChangeTimeLeftSec = Math.Max(0, (int)Math.Ceiling((UnlockEnds[slotId] - GameServer.Now).TotalSeconds));
			}
			return slot;
		}

		// A locked bowl starts unlocking unless another one is still unlocking.
		public bool StartUnlock(int slotId)
		{
			if (Slots[slotId].state != FishBowlSlotState.LOCKED || Array.Exists(Slots, s => Slot(s.slotId).state == FishBowlSlotState.UNLOCKING && s.stateChangeTimeLeftSec > 0))
			{
				return false;
			}
			Slots[slotId].state = FishBowlSlotState.UNLOCKING;
			UnlockEnds[slotId] = GameServer.Now.AddSeconds(Math.Min(Slots[slotId].item.totalUnlockTimeSec, GameData.MaxUnlockSec));
			return true;
		}

		// Shells to open the slot's bowl now: for its time left while it unlocks, else for its whole unlock time.
		public int OpenNowCost(int slotId)
		{
			SM_FISHBOWL_SLOT slot = Slot(slotId);
			return GameData.OpenNowCost(slot.state == FishBowlSlotState.UNLOCKING ? slot.stateChangeTimeLeftSec : slot.item.totalUnlockTimeSec);
		}

		// Empties the slot and gives what its bowl holds: each reward of the template between its min and max.
		public FishBowlOpenReward[] OpenBowl(int slotId)
		{
			FishBowlTemplate template = Slots[slotId].item;
			EmptySlot(slotId);
			FishBowlOpenReward[] rewards = Array.ConvertAll(template.rewards, r => new FishBowlOpenReward { type = r.type, value = (short)random.Next(r.min, r.max + 1) });
			foreach (FishBowlOpenReward reward in rewards)
			{
				if (reward.type == FishBowlRewardType.GOLD)
				{
					Coins += reward.value;
				}
				else if (reward.type == FishBowlRewardType.PREMIUM_CURRENCY)
				{
					Shells += reward.value;
				}
				else if (reward.type == FishBowlRewardType.TOURNAMENT_TICKET)
				{
					Tickets += reward.value;
				}
				else if (GameData.PartItemId(reward.type) >= 0)
				{
					reward.extraValue = GameData.PartItemId(reward.type);
					Items[(short)reward.extraValue] = (short)(ItemCount(reward.extraValue) + reward.value);
				}
			}
			return rewards;
		}

		public void EmptySlot(int slotId)
		{
			Slots[slotId].state = FishBowlSlotState.EMPTY;
			Slots[slotId].stateChangeTimeLeftSec = 0;
			Slots[slotId].item = GameData.BowlTemplate(GameData.SlotBowl);
		}

		public short ItemCount(int itemId)
		{
			short count;
			return Items.TryGetValue((short)itemId, out count) ? count : (short)0;
		}

		// The daily reward's day to claim (0 to 6), or -1 once today's is claimed.
		public sbyte DailyRewardDay()
		{
			return LastDailyRewardClaim.Date == GameServer.Now.Date ? (sbyte)-1 : (sbyte)(DailyRewardsClaimed % 7);
		}

		// Counts the day's first login; the week's rewards and the day to claim.
		public SM_DAILY_REWARD_INFO DailyRewardInfo()
		{
			DateTime today = GameServer.Now.Date;
			if (LastLogin.Date != today)
			{
				LoginDays++;
			}
			LastLogin = GameServer.Now;
			sbyte day = DailyRewardDay();
			DateTime weekStart = today.AddDays(-(day >= 0 ? day : (DailyRewardsClaimed - 1) % 7));
			return new SM_DAILY_REWARD_INFO
			{
				loginDays = LoginDays, mayClaimDay = day, rewards = GameData.DailyRewards(),
				startDate = weekStart.ToString("d MMM"), endDate = weekStart.AddDays(6).ToString("d MMM")
			};
		}

		// The offline reward waits for a player who has played a match, until it is claimed.
		public bool HasOfflineReward
		{
			get { return GamesPlayed > 0 && !OfflineRewardClaimed; }
		}
	}
}
