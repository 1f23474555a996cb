// Stand-in for the game's auth and master server: the fish collection's definitions. Seven fish (FishType 0-6), three
// evolutions each; an evolution is hatched with parts (item id = (fish id * 10 + evolution) * 10 + rarity), breeds for
// a while, then is collected. A new account owns the Piranha and holds the parts for the Shark's first two evolutions;
// the skins sold for shells are the store catalogue's (GameData.Shop).
using System.Collections.Generic;
using Calleza.Enums;
using Calleza.Packets;

namespace LocalServer
{
	public static partial class GameData
	{
		public const int FishCount = 7, EvolutionCount = 3;
		public const sbyte SharkFishId = 1;
		// Hatch timers (seconds): a first egg is ready soon, a later evolution takes long enough that a speed-up costs shells.
		public static int EggHatchSec = 20, EvolutionHatchSec = 10 * 60;
		static readonly Rarity[] fishRarities = { Rarity.COMMON, Rarity.COMMON, Rarity.UNCOMMON, Rarity.UNCOMMON, Rarity.RARE, Rarity.RARE, Rarity.EPIC };

		// The collection of a new account: the Piranha owned, the Shark and the PufferFish to hatch, the others not found yet.
		public static SM_FISH_INFO[] FishCollection()
		{
			SM_FISH_INFO[] fishes = new SM_FISH_INFO[FishCount];
			for (sbyte f = 0; f < FishCount; f++)
			{
				FishEvolutionState first = f == StarterFishId ? FishEvolutionState.UNLOCKED : f <= 2 ? FishEvolutionState.LOCKED : FishEvolutionState.UNKNOWN;
				FishEvolutionState second = f <= SharkFishId ? FishEvolutionState.LOCKED : FishEvolutionState.UNKNOWN;
				fishes[f] = FishInfo(f, first, second, FishEvolutionState.UNKNOWN);
			}
			return fishes;
		}

		// The parts a new account holds: all the Shark's first and second evolutions need.
		public static Dictionary<short, short> StartItems()
		{
			Dictionary<short, short> items = new Dictionary<short, short>();
			for (int e = 0; e < 2; e++)
			{
				SM_ITEM_INFO cost = UnlockCost(SharkFishId, e);
				items[cost.itemId] = cost.amount;
			}
			return items;
		}

		public static int HatchSec(int evolution)
		{
			return evolution == 0 ? EggHatchSec : EvolutionHatchSec;
		}

		// Shells to finish a hatch now: the client's rule, the settings' cost per minute left (whole shells, rounded down).
		public static int SpeedupCost(long timeLeftMs)
		{
			return timeLeftMs <= 0 ? 0 : (int)(Settings().ClaimFishPerMinuteCost * (timeLeftMs / 1000f / 60f));
		}

		// A skin of the store's catalogue (GameData.Shop): productExtraVal the fish, productExtraVal2 the skin; null if none.
		public static PurchaseConfigPacketData SkinProduct(string productId)
		{
			PurchaseConfigPacketData product = Product(productId);
			return product != null && product.productType == ProductType.SKIN ? product : null;
		}

		static SM_FISH_INFO FishInfo(sbyte fishId, params FishEvolutionState[] states)
		{
			SM_FISH_EVOLUTION_INFO[] evolutions = new SM_FISH_EVOLUTION_INFO[states.Length];
			for (int e = 0; e < evolutions.Length; e++)
			{
				evolutions[e] = new SM_FISH_EVOLUTION_INFO { evolution = (sbyte)e, data = Fish(e), fishState = states[e], unlockCosts = fishId == StarterFishId ? WithGiftItem(e, new[] { UnlockCost(fishId, e) }) : new[] { UnlockCost(fishId, e) } };
			}
			FishLevelTemplate[] levels = new FishLevelTemplate[5];
			for (int i = 0; i < levels.Length; i++)
			{
				levels[i] = new FishLevelTemplate { expCost = 100 << i, bonus = i == 2 ? BonusType.SOUND_FX_UPGRADE : BonusType.NONE, bonusMod = i == 2 ? 1f : 0f };
			}
			return new SM_FISH_INFO { fishId = fishId, rarity = fishRarities[fishId], lvlInfos = levels, evolutions = evolutions, fishLvl = 1 };
		}

		// An egg needs two parts of the fish's rarity; a later evolution three (common) or six (uncommon) of its own.
		static SM_ITEM_INFO UnlockCost(sbyte fishId, int evolution)
		{
			Rarity rarity = evolution == 0 ? fishRarities[fishId] : evolution == 1 ? Rarity.COMMON : Rarity.UNCOMMON;
			return new SM_ITEM_INFO { itemId = (short)((fishId * 10 + evolution) * 10 + (int)rarity), amount = (short)(evolution == 0 ? 2 : evolution * 3) };
		}
	}
}
