/*
 * Holds one fish bowl reward as serializable data and derives display facts from it. ExtraValue
 * doubles as a template id that splits into an item id and a rarity, and the reward type is sorted
 * into currency, ticket or item.
 */
using System;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Util;
using UnityEngine;
using EatMe.FishCollection;

namespace EatMe.FishBowl
{
    [Serializable]
    public class FishBowlRewardData {
        public FishBowlRewardType Type;
        public int ExtraValue;
        public int Count;
        public int BeforeRewardCount;
        public int NextLevelAmount;
        public SM_FISH_EVOLUTION_INFO [] AffectedFishEvolutions;

        /// <summary>
        /// Looks the fish up by ExtraValue in the collection service.
        /// </summary>
        public string FishName {
            get { return FishCollectionService.Instance.GetCollectedFish(ExtraValue).Name; }
        }

        public int TemplateId {
            get { return ExtraValue;}
        }

        /// <summary>
        /// Drops the last decimal digit of the template id, so template 1234 gives item 123.
        /// </summary>
        public int ItemId {
            get { return Mathf.FloorToInt(TemplateId / 10f); }
        }

        /// <summary>
        /// The last decimal digit of the template id cast to Rarity, so template 1234 gives
        /// (Rarity)4.
        /// </summary>
        public Rarity rarity {
            get { return (Rarity)(TemplateId % 10); }
        }

        public bool IsCurrency {
            get { return Type == FishBowlRewardType.GOLD || Type == FishBowlRewardType.PREMIUM_CURRENCY; }
        }

        public bool IsTicket {
            get { return Type == FishBowlRewardType.TOURNAMENT_TICKET; }
        }

        /// <summary>
        /// Tickets count as items as well, so a ticket reward is true for both IsTicket and IsItem.
        /// Gold and premium currency are not items.
        /// </summary>
        public bool IsItem {
            get {
                switch (Type) {
                    case FishBowlRewardType.COMMON_FISH_PART:
                    case FishBowlRewardType.COMMON_FISH_RESOURCE:
                    case FishBowlRewardType.UNCOMMON_FISH_PART:
                    case FishBowlRewardType.UNCOMMON_FISH_RESOURCE:
                    case FishBowlRewardType.RARE_FISH_PART:
                    case FishBowlRewardType.RARE_FISH_RESOURCE:
                    case FishBowlRewardType.EPIC_FISH_PART:
                    case FishBowlRewardType.EPIC_FISH_RESOURCE:
                    case FishBowlRewardType.TOURNAMENT_TICKET:
                        return true;
                    default: return false;
                }
            }
        }
    }
}
