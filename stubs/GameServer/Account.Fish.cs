// Stand-in for the game's auth and master server: the player's fish collection (evolution states and hatch timers, each
// fish's level, experience and statistics in the fish packets themselves), the selected fish, the parts held, and the
// skins owned.
using System.Collections.Generic;
using Calleza.Enums;
using Calleza.Packets;

namespace LocalServer
{
	public partial class Account
	{
		public readonly SM_FISH_INFO[] Fishes = GameData.FishCollection();
		// The parts a new account is given come with its first login (into Items).
		public bool StartPartsGiven;
		public readonly List<SM_BOUGHT_SKIN> Skins = new List<SM_BOUGHT_SKIN>();
		public sbyte SelectedFish = GameData.StarterFishId;

		public SM_FISH_INFO Fish(sbyte fishId)
		{
			return System.Array.Find(Fishes, f => f.fishId == fishId);
		}

		public SM_FISH_EVOLUTION_INFO Evolution(sbyte fishId, sbyte evolution)
		{
			SM_FISH_INFO fish = Fish(fishId);
			return fish != null && evolution >= 0 && evolution < fish.evolutions.Length ? fish.evolutions[evolution] : null;
		}

		public bool OwnsFish(sbyte fishId)
		{
			SM_FISH_EVOLUTION_INFO first = Evolution(fishId, 0);
			return first != null && first.fishState == FishEvolutionState.UNLOCKED;
		}

		// A match played with the fish: its experience (at each level's expCost the level rises and the rest counts on)
		// and its statistics.
		public void FishPlayed(SM_FISH_INFO fish, int exp, int rank, int kills, int deaths, int largest, sbyte evolution, int trophies)
		{
			fish.exp += exp;
			while (fish.fishLvl < fish.lvlInfos.Length && fish.exp >= fish.lvlInfos[fish.fishLvl].expCost)
			{
				fish.exp -= fish.lvlInfos[fish.fishLvl++].expCost;
			}
			fish.totalBattles++;
			fish.topOnePlacings += rank == 1 ? 1 : 0;
			fish.topThreePlacings += rank <= 3 ? 1 : 0;
			fish.fishEaten += kills;
			fish.deaths += deaths;
			fish.largestSize = System.Math.Max(fish.largestSize, largest);
			fish.highestEvo = System.Math.Max(fish.highestEvo, evolution);
			fish.highestKillStreak = (sbyte)System.Math.Max(fish.highestKillStreak, kills);
			fish.trophies += trophies;
		}

		// How far the fish's experience is toward its next level (full at the last).
		public float ExpBar(SM_FISH_INFO fish)
		{
			return fish.fishLvl < fish.lvlInfos.Length ? fish.exp / (float)fish.lvlInfos[fish.fishLvl].expCost : 1f;
		}

		// Skin 0 is every fish's own look.
		public bool OwnsSkin(sbyte fishId, sbyte skinId)
		{
			return skinId == 0 || Skins.Exists(s => s.fishId == fishId && s.skinId == skinId);
		}
	}
}
