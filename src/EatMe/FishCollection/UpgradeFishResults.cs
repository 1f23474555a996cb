/*
 * Holds the before-and-after figures of one fish upgrade in public fields that are set from
 * outside. Only FishName is computed: each read looks up the fish whose id is in FishId from the
 * FishCollectionService singleton.
 */
using UnityEngine;
using EatMe.Achievement;
using Calleza.Enums;
using Calleza.Packets;
using SmartLocalization;
using BranoVex.Util;
using EatMe.Scripts.GameData;

namespace EatMe.FishCollection
{
	public class UpgradeFishResults
	{
		//Identification
		public sbyte FishId;
		public string FishName {
			get {
				// The lookup runs on every read and is not cached, so the name follows the current
				// FishId.
				return Singleton<FishCollectionService> .Instance.GetCollectedFish (FishId).Name;
			}
		}

		//LevelUp Data
		public int FishLevel;
		public int FishLevelAfterUpgrade;
		public int CurrentOwnedCards;
		public int OwnedCardsAfterUpgrade;
		//End of LevelUp Data

		//General Attributes
		public float NewSpeedStat;
		public float NewSpeedStatDifference;

		public float NewSplitPowerStat;
		public float NewSplitPowerDifference;

		public float NewCoolDownStat;
		public float NewCoolDownStatDifference;
		//End of General Attributes

		//Skill Data
		public int SkillId;
		public int SkillLevel;
		public int SkillNewLevel;
		public float NewSkillStat;
		public float NewSkillStatDifference;
		public string NewSkillStatUnit;
		public SkillStatType SkillStatType;
		//End of Skill Data

		public int CurrentUpgradeCostCard;
		public int CostCardAfterUpgrade;

		public Rarity FishCardRarity;
	}
}
