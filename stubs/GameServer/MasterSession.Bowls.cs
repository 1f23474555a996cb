// Stand-in for the game's auth and master server: fish bowls (start unlocking, open when ready, open now with shells,
// swap the match's bowl), the daily reward and the offline reward.
using System;
using Calleza.Enums;
using Calleza.Packets;

namespace LocalServer
{
	public partial class MasterSession
	{
		// A new account's first bowls; the slots again with the time left now (the login sent them as stored); the daily
		// reward; the offline reward.
		private void LoginBowls()
		{
			if (!account.FirstBowlsGiven)
			{
				account.FirstBowlsGiven = true;
				foreach (short templateId in GameData.FirstLoginBowls)
				{
					SM_FISHBOWL_SLOT bowl = account.PutBowl(templateId);
					if (bowl != null)
					{
						Send(bowl);
					}
				}
			}
			foreach (SM_FISHBOWL_SLOT slot in account.Slots)
			{
				if (slot.state == FishBowlSlotState.UNLOCKING)
				{
					Send(account.Slot(slot.slotId));
				}
			}
			Send(account.DailyRewardInfo());
			if (account.HasOfflineReward)
			{
				Send(new SM_OFFLINE_REWARD { id = account.OfflineRewardId, rewardType = OfflineRewardType.WELCOME_BONUS, args = new string[0], reward = GameData.BowlTemplate(GameData.OfflineRewardBowl) });
			}
		}

		private void On(CM_UNLOCK_FISHBOWL_SLOT packet)
		{
			if (!account.StartUnlock(packet.slotId))
			{
				server.Log(name, "    slot " + packet.slotId + " can't start unlocking");
				Send(account.Slot(packet.slotId));
				return;
			}
			Send(account.Slot(packet.slotId));
			Send(new SM_UNLOCK_FISHBOWL_SLOT { slotId = packet.slotId, result = FishBowlUnlockResult.OPERATION_SUCCESSFUL });
		}

		private void On(CM_OPEN_FISHBOWL_SLOT packet)
		{
			SM_FISHBOWL_SLOT slot = account.Slot(packet.slotId);
			if (slot.state != FishBowlSlotState.UNLOCKING || slot.stateChangeTimeLeftSec > 0)
			{
				server.Log(name, "    slot " + packet.slotId + " is not ready to open");
				Send(slot);
				return;
			}
			OpenBowl(packet.slotId);
		}

		// Opens the bowl now for shells; after a watched video (byVideo), for nothing.
		private void On(CM_FORCED_OPEN_FISHBOWL_SLOT packet)
		{
			SM_FISHBOWL_SLOT slot = account.Slot(packet.slotId);
			int cost = packet.byVideo ? 0 : account.OpenNowCost(packet.slotId);
			if (slot.state == FishBowlSlotState.EMPTY || cost > account.Shells)
			{
				server.Log(name, "    slot " + packet.slotId + " can't be opened now (" + slot.state + ", " + cost + " shells of " + account.Shells + ")");
				Send(slot);
				return;
			}
			account.Shells -= cost;
			Send(new SM_PREMIUM_CURRENCY_UPDATED { premiumCurrency = account.Shells });
			OpenBowl(packet.slotId);
		}

		// The match's bowl (slot 4) trades places with the locked bowl of the slot given.
		private void On(CM_SWAP_EXTRA_FISHBOWL packet)
		{
			const int matchSlot = GameData.SlotCount - 1;
			SM_FISHBOWL_SLOT slot = account.Slots[packet.slotId], extra = account.Slots[matchSlot];
			if (packet.slotId != matchSlot && slot.state == FishBowlSlotState.LOCKED && extra.state == FishBowlSlotState.LOCKED)
			{
				FishBowlTemplate item = slot.item;
				slot.item = extra.item;
				extra.item = item;
				slot.stateChangeTimeLeftSec = slot.item.totalUnlockTimeSec;
				extra.stateChangeTimeLeftSec = extra.item.totalUnlockTimeSec;
			}
			Send(slot);
			Send(extra);
		}

		// The currencies and parts first: the client counts what it had before from them.
		private void OpenBowl(sbyte slotId)
		{
			short templateId = account.Slots[slotId].item.templateId;
			FishBowlOpenReward[] rewards = account.OpenBowl(slotId);
			Send(new SM_CHIPS_UPDATED { chips = account.Coins });
			Send(new SM_PREMIUM_CURRENCY_UPDATED { premiumCurrency = account.Shells });
			foreach (FishBowlOpenReward reward in rewards)
			{
				if (reward.extraValue > 0)
				{
					Send(new SM_ITEM_INFO { itemId = (short)reward.extraValue, amount = account.ItemCount(reward.extraValue) });
				}
				else if (reward.type == FishBowlRewardType.TOURNAMENT_TICKET)
				{
					Send(new SM_ITEM_INFO { itemId = GameData.TicketItemId, amount = account.Tickets });
				}
			}
			Send(new SM_OPEN_FISHBOWL_SLOT { slotId = slotId, fishbowlTemplateId = templateId, result = FishBowlOpenResult.OPERATION_SUCCESSFUL, rewards = rewards });
			Send(account.Slot(slotId));
			if (templateId == GameData.TutorialBowl) OpenedTutorialBowl();
		}

		// Today's bowl goes to a free slot; with every slot full, or already claimed today, nothing is given.
		private void On(CM_CLAIM_DAILY_REWARD packet)
		{
			sbyte day = account.DailyRewardDay();
			SM_FISHBOWL_SLOT slot = day >= 0 ? account.PutBowl(GameData.DailyRewards()[day].templateId) : null;
			if (slot != null)
			{
				account.DailyRewardsClaimed++;
				account.LastDailyRewardClaim = GameServer.Now;
				Send(slot);
			}
			else
			{
				server.Log(name, "    no daily reward given (" + (day < 0 ? "claimed today" : "no free slot") + ")");
			}
			Send(new SM_CLAIM_DAILY_REWARD());
		}

		private void On(CM_CLAIM_OFFLINE_REWARD packet)
		{
			SM_FISHBOWL_SLOT slot = packet.id == account.OfflineRewardId && account.HasOfflineReward ? account.PutBowl(GameData.OfflineRewardBowl) : null;
			if (slot == null)
			{
				server.Log(name, "    offline reward " + packet.id + " not given");
				return;
			}
			account.OfflineRewardClaimed = true;
			Send(slot);
		}
	}
}
