// Stand-in for the game's auth and master server: the fish collection's packets (choose the fish, hatch, speed up and
// collect evolutions, equip and buy skins), answered from the account's collection, parts and shells.
using Calleza.Enums;
using Calleza.Packets;

namespace LocalServer
{
	public partial class MasterSession
	{
		// A new account's parts, then the parts held (the collection, the selected fish and the bought skins go out earlier
		// in the login sequence).
		private void LoginFish()
		{
			if (!account.StartPartsGiven)
			{
				account.StartPartsGiven = true;
				foreach (var part in GameData.StartItems())
				{
					account.Items[part.Key] = (short)(account.ItemCount(part.Key) + part.Value);
				}
			}
			foreach (var item in account.Items)
			{
				Send(new SM_ITEM_INFO { itemId = item.Key, amount = item.Value });
			}
		}

		// Only an owned fish can be chosen; otherwise the answer names the fish still selected.
		private void On(CM_SELECT_FISH p)
		{
			if (account.OwnsFish(p.fishId))
			{
				account.SelectedFish = p.fishId;
			}
			Send(new SM_SELECTED_FISH { fishId = account.SelectedFish });
		}

		// Hatch: a locked evolution whose parts are all held; the parts are spent and the egg breeds for its hatch time.
		private void On(CM_UNLOCK_FISH p)
		{
			SM_FISH_EVOLUTION_INFO evolution = account.Evolution(p.fishId, p.evolutionId);
			FishUnlockResult result = evolution == null || evolution.fishState != FishEvolutionState.LOCKED ? FishUnlockResult.WRONG_STATE
				: System.Array.Exists(evolution.unlockCosts, c => account.ItemCount(c.itemId) < c.amount) ? FishUnlockResult.NOT_ENOUGH_ITEMS : FishUnlockResult.SUCCESS;
			if (result == FishUnlockResult.SUCCESS)
			{
				foreach (SM_ITEM_INFO cost in evolution.unlockCosts)
				{
					account.Items[cost.itemId] = (short)(account.ItemCount(cost.itemId) - cost.amount);
					Send(new SM_ITEM_INFO { itemId = cost.itemId, amount = account.Items[cost.itemId] });
				}
				evolution.fishState = FishEvolutionState.BREEDING;
				evolution.fishFinishedBreedingTimeMs = GameServer.NowMs + GameData.HatchSec(p.evolutionId) * 1000L;
				SendEvolution(p.fishId, evolution);
			}
			Send(new SM_UNLOCK_FISH_RESULT { fishId = p.fishId, evolutionId = p.evolutionId, result = result });
		}

		// Collect: a breeding evolution whose time is up becomes owned.
		private void On(CM_CLAIM_FISH p)
		{
			SM_FISH_EVOLUTION_INFO evolution = account.Evolution(p.fishId, p.evolutionId);
			bool ready = evolution != null && evolution.fishState == FishEvolutionState.BREEDING && evolution.fishFinishedBreedingTimeMs <= GameServer.NowMs;
			Claim(p.fishId, evolution, ready ? FishUnlockResult.SUCCESS : FishUnlockResult.WRONG_STATE);
		}

		// Speed up: a breeding evolution becomes owned at once for the shells its time left costs.
		private void On(CM_CLAIM_FISH_NOW p)
		{
			SM_FISH_EVOLUTION_INFO evolution = account.Evolution(p.fishId, p.evolutionId);
			FishUnlockResult result = FishUnlockResult.WRONG_STATE;
			if (evolution != null && evolution.fishState == FishEvolutionState.BREEDING)
			{
				int cost = GameData.SpeedupCost(evolution.fishFinishedBreedingTimeMs - GameServer.NowMs);
				result = account.Shells < cost ? FishUnlockResult.NOT_ENOUGH_CURRENCY : FishUnlockResult.SUCCESS;
				if (result == FishUnlockResult.SUCCESS)
				{
					account.Shells -= cost;
					Send(new SM_PREMIUM_CURRENCY_UPDATED { premiumCurrency = account.Shells });
				}
			}
			Claim(p.fishId, evolution, result);
		}

		private void Claim(sbyte fishId, SM_FISH_EVOLUTION_INFO evolution, FishUnlockResult result)
		{
			if (result == FishUnlockResult.SUCCESS)
			{
				evolution.fishState = FishEvolutionState.UNLOCKED;
				evolution.fishFinishedBreedingTimeMs = 0;
				SendEvolution(fishId, evolution);
			}
			Send(new SM_CLAIM_FISH_RESULT { fishId = fishId, evolutionId = evolution != null ? evolution.evolution : (sbyte)-1, result = result });
		}

		private void SendEvolution(sbyte fishId, SM_FISH_EVOLUTION_INFO evolution)
		{
			Send(new SM_FISH_EVOLUTION_UPDATE { fishId = fishId, evolution = evolution.evolution, fishState = evolution.fishState, fishFinishedBreedingTimeMs = evolution.fishFinishedBreedingTimeMs });
		}

		// The fish's new level and experience after a match (the update whose level the client compares with its own
		// first), then its statistics; the tournament cooldown as the account keeps it (sent whole as a cooldown starts too).
		private void SendFish(SM_FISH_INFO f)
		{
			long cooldown = account.TournamentCooldowns.TryGetValue(f.fishId, out System.DateTime end) ? GameServer.Epoch(end) : 0;
			Send(new SM_FISH_INFO_UPDATE { fishId = f.fishId, skinId = f.skinId, exp = f.exp, fishLvl = f.fishLvl, tournamentCooldownTimestamp = cooldown });
			Send(new SM_FISH_INFO_STATS_UPDATE
			{
				fishId = f.fishId, skinId = f.skinId, exp = f.exp, fishLvl = f.fishLvl, tournamentCooldownTimestamp = cooldown,
				totalBattles = f.totalBattles, deaths = f.deaths, topOnePlacings = f.topOnePlacings, topThreePlacings = f.topThreePlacings, fishEaten = f.fishEaten,
				largestSize = f.largestSize, highestEvo = f.highestEvo, highestKillStreak = f.highestKillStreak, trophies = f.trophies
			});
		}

		// Equip: an owned skin of a known fish; otherwise the answer names the skin the fish still wears.
		private void On(CM_SELECT_SKIN p)
		{
			SM_FISH_INFO fish = account.Fish(p.fishId);
			if (fish == null)
			{
				return;
			}
			bool owned = account.OwnsSkin(p.fishId, p.skinId);
			if (owned)
			{
				fish.skinId = p.skinId;
			}
			Send(new SM_SELECT_SKIN { fishId = p.fishId, skinId = fish.skinId, result = owned ? SkinSelectResult.SUCCESS : SkinSelectResult.NOT_OWNED });
		}

		// A skin bought in the premium-currency store (the shop's CM_PREMIUM_PURCHASE hands skins here): refused when it is
		// owned already or the shells are too few; otherwise the shells go down, the skin is the player's and a
		// buy-a-skin quest moves on.
		private void BuySkinFish(CM_PREMIUM_PURCHASE p)
		{
			PurchaseConfigPacketData product = GameData.SkinProduct(p.productId);
			if (product == null)
			{
				return;
			}
			sbyte fishId = (sbyte)product.productExtraVal, skinId = (sbyte)product.productExtraVal2;
			if (account.OwnsSkin(fishId, skinId) || account.Shells < product.priceValue)
			{
				server.Log(name, "    skin " + p.productId + " refused: " + (account.OwnsSkin(fishId, skinId) ? "owned already" : "too few shells"));
				return;
			}
			account.Shells -= (int)product.priceValue;
			SM_BOUGHT_SKIN skin = new SM_BOUGHT_SKIN { fishId = fishId, skinId = skinId };
			account.Skins.Add(skin);
			Send(new SM_PREMIUM_CURRENCY_UPDATED { premiumCurrency = account.Shells });
			Send(new SM_PURCHASE_RESULT { productId = p.productId, transactionId = "skin-" + account.Id + "-" + account.Skins.Count, result = PurchaseResult.OK });
			Send(skin);
			MoveTasksOn(type => type == DailyTaskType.BUY_SKIN ? 1 : 0);
		}
	}
}
