// Stand-in for the game's auth and master server: one player's state, kept in memory, and the packets built from it.
using System;
using Calleza.Packets;

namespace LocalServer
{
	public partial class Account
	{
		public readonly long Id;
		public readonly DateTime Registered;
		public string Name;
		public string Token;
		public long Coins = 500;
		public int Shells = 20;
		public short Tickets = 1;
		// The fish bowl slots, empty at first: matches, tasks and rewards put bowls in them.
		public readonly SM_FISHBOWL_SLOT[] Slots = new SM_FISHBOWL_SLOT[GameData.SlotCount];

		public Account(long id, DateTime now)
		{
			Id = id;
			Registered = now;
			Name = "Guest" + id;
			for (sbyte slot = 0; slot < Slots.Length; slot++)
			{
				Slots[slot] = new SM_FISHBOWL_SLOT { slotId = slot, state = Calleza.Enums.FishBowlSlotState.EMPTY, item = GameData.BowlTemplate(GameData.SlotBowl) };
			}
		}

		// Puts a bowl of the template given in the first empty slot (locked, to be unlocked); the slot, or null when all are full.
		public SM_FISHBOWL_SLOT PutBowl(short templateId)
		{
			SM_FISHBOWL_SLOT slot = System.Array.Find(Slots, s => s.state == Calleza.Enums.FishBowlSlotState.EMPTY);
			if (slot != null)
			{
				slot.state = Calleza.Enums.FishBowlSlotState.LOCKED;
				slot.item = GameData.BowlTemplate(templateId);
				slot.stateChangeTimeLeftSec = slot.item.totalUnlockTimeSec;
			}
			return slot;
		}

		private EatMePlayerStatsPD Stats()
		{
			return new EatMePlayerStatsPD { registrationDate = GameServer.Epoch(Registered), highestChipsLevel = Coins, gamesPlayed = GamesPlayed, trophies = (int)BoardPoints[0], bestTrophies = BestTrophies };
		}

		public SM_PLAYER_INFO PlayerInfo()
		{
			return new SM_PLAYER_INFO { playerStats = Stats(), displayAds = true, playerId = Id, chips = Coins, premiumCurrency = Shells, playerName = Name, receivedFbConnectBonus = ReceivedFbConnectBonus };
		}

		public SM_PROFILE_RESPONSE Profile()
		{
			return new SM_PROFILE_RESPONSE
			{
				publicInfo = new EMPublicPlayerInfoPD { uniqueId = Id, displayName = Name, chips = Coins, collectedFishes = System.Array.ConvertAll(System.Array.FindAll(Fishes, f => OwnsFish(f.fishId)), f => f.fishId) },
				stats = Stats()
			};
		}
	}
}
