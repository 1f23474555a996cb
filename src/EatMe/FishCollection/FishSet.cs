/*
 * Holds the client-side state of one fish type: rarity, level, experience, cooldown, skins and
 * evolutions, plus queries over them that other views use. The constructor fills in default data
 * so a set can be shown before any server data arrives. ApplyFullUpdate replaces the evolutions
 * and level templates, localizes names, and then passes through the stats update and the basic
 * update in turn. Each mutation raises OnUpdated so listeners can redraw.
 */
using EatMe.Character;
using EatMe.Util;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using SmartLocalization;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

namespace EatMe.FishCollection {
    public class FishSet {
        /// <summary>
        /// Localization key formats, filled with the fish type or fish id and an evolution or skin
        /// id.
        /// </summary>
        private const string FISH_SET_NAME_KEY_FORMAT = "FishSetName_{0}";
        private const string FISH_EVOLUTION_NAME_KEY_FORMAT = "FishEvolutionName_{0}_{1}";
        private const string FISH_EVOLUTION_DESC_KEY_FORMAT = "FishEvolutionDesc_{0}_{1}";

        private const string FISH_SKIN_DESC_KEY_FORMAT = "FishSkinDesc_{0}_{1}";
        private const string FISH_SKIN_NAME_KEY_FORMAT = "FishSkinName_{0}_{1}";

        /// <summary>
        /// Skins are created with ids 0 through MAX_SKIN - 1, and those are the only keys in
        /// SkinInfos.
        /// </summary>
        public const int MAX_SKIN = 5;

        public readonly sbyte FishId;
        /// <summary>
        /// The fish id is reinterpreted as the FishType enum value with the same number.
        /// </summary>
        public EatMe.Character.FishType FishType { get { return (EatMe.Character.FishType)FishId; } }
        public Rarity Rarity;

        public string Name;

        public sbyte Level { get; private set; }
        public short OwnedCardsCount { get; private set; }

        public sbyte ActiveSkinId { get; private set; }

        /// <summary>
        /// Keyed by skin id; the indexer lookups below throw KeyNotFoundException for any id
        /// outside 0 to MAX_SKIN - 1.
        /// </summary>
        private readonly Dictionary<sbyte, FishSkinInfo> SkinInfos = new Dictionary<sbyte, FishSkinInfo>();
        public IEnumerable<FishSkinInfo> AvailableSkins
        {
            get
            {
                // A skin is listed if it is owned or has a positive cost, so an unowned skin whose
                // cost is still 0 stays hidden.
                return SkinInfos.Values.Where((FishSkinInfo skin) => skin.Owned || skin.Cost > 0);
            }
        }

        public FishStats FishStats = new FishStats();

        public bool Selected { get; private set; }

        /// <summary>
        /// Owning a fish means its first evolution is unlocked; CanSelectFish applies the same
        /// test.
        /// </summary>
        public bool OwnsFish { get { return this.evolutionInfos[0].fishState == FishEvolutionState.UNLOCKED; } }

        private SM_FISH_EVOLUTION_INFO[] evolutionInfos;
        public FishLevelTemplate[] FishLevelTemplates;
        public int Exp { get; private set; }

        /// <summary>
        /// Level indexes the template for the next level; at or past the last template the cost
        /// becomes int.MaxValue, so with 3 templates Level 3 can never level up.
        /// </summary>
        public int ExpToNextLevelCost { get { return Level < FishLevelTemplates.Length ? FishLevelTemplates[Level].expCost : int.MaxValue; } }

        public int TotalEvolutions { get { return evolutionInfos.Length; } }
        /// <summary>
        /// Counted on each access, since the evolutions array is replaced by ApplyFullUpdate.
        /// </summary>
        public int CollectedEvolutions { get { return evolutionInfos.Count(e => e.fishState == FishEvolutionState.UNLOCKED); } }
        public bool IsAllEvoUnlocked { get { return CollectedEvolutions >= TotalEvolutions; } }
        public SM_FISH_EVOLUTION_INFO[] Evolutions { get { return evolutionInfos; } }
        public BonusType bonus {
            get {
                // Clamps the index to the last template, so a level beyond the table keeps the
                // final bonus.
                return FishLevelTemplates[Level < FishLevelTemplates.Length ? Level : FishLevelTemplates.Length - 1].bonus;
            }
        }

        public event Action OnUpdated;

        /// <summary>
        /// Sets up default data: only skin 0 is owned, there is a single level template costing 100
        /// exp, and there are three evolutions, the first AVAILABLE and the rest LOCKED, all
        /// sharing the same item cost list.
        /// </summary>
        public FishSet(sbyte fishId, Rarity rarity) {
            FishId = fishId;
            this.Rarity = rarity;

            for (sbyte i = 0; i < MAX_SKIN; i++) {
                SkinInfos.Add(i, new FishSkinInfo() { Owned = (i == 0),  fishType = FishType, skinId = i});
            }

            this.FishLevelTemplates = new FishLevelTemplate[] {
                new FishLevelTemplate() {expCost = 100}
            };

            this.evolutionInfos = new SM_FISH_EVOLUTION_INFO[3];
            for (int i = 0; i < 3; i++) {
                this.evolutionInfos[i] = new SM_FISH_EVOLUTION_INFO() {
                    fishState = (i > 0) ? FishEvolutionState.LOCKED : FishEvolutionState.AVAILABLE,
                    unlockCosts = new SM_ITEM_INFO[] {
                        new SM_ITEM_INFO() { itemId = 30, amount = 8 },
                        new SM_ITEM_INFO() { itemId = 40, amount = 8 },
                        new SM_ITEM_INFO() { itemId = 52, amount = 8 },
                        new SM_ITEM_INFO() { itemId = 52, amount = 8 },
                        new SM_ITEM_INFO() { itemId = 10020, amount = 8 }
                        }
                };
                this.evolutionInfos[i].Init(FishType, this.FishType.ToString(), string.Empty);
            }
        }

        void BoardcastFishSetUpdateEvent() {
            if (OnUpdated != null) {
                OnUpdated();
            }
        }

        /// <summary>
        /// Seconds until the cooldown end; the int cast truncates toward zero, and the value turns
        /// negative once the end time has passed because it is measured against local DateTime.Now.
        /// </summary>
        public int coolDownRemainTimeInSec {
            get {
                DateTime time = DateUtil.GetDateTime(this.CoolDownEndTimestamp);
                return (int)((time - System.DateTime.Now).TotalSeconds);
            }
        }

        /// <summary>
        /// Is this cost has been collected
        /// </summary>
        public bool IsNextEvoReadyToHatch { get {
                // Both guards keep the index below within range: with no unlocked evolutions, or
                // with all of them unlocked, there is no next evolution to check.
                if (this.CollectedEvolutions == 0 || IsAllEvoUnlocked) return false;
                // Uses the unlocked count as the next evolution's index, which holds only if
                // evolutions unlock in array order; for example, with 1 of 3 unlocked it reads
                // index 1.
                var evoInfo = this.evolutionInfos[this.CollectedEvolutions];
                return evoInfo.HasCollectedAllItems(); 
        } } 

        public bool IsNextEvoReadyToCollect { get {
                if (this.CollectedEvolutions == 0 || IsAllEvoUnlocked) return false;
                var evoInfo = this.evolutionInfos[this.CollectedEvolutions];
                return evoInfo.IsReadyToHatch;
            }
        }

        public bool IsNextEvoIsHatching { get {
                if (this.CollectedEvolutions == 0 || IsAllEvoUnlocked) return false;
                var evoInfo = this.evolutionInfos[this.CollectedEvolutions];
                // A positive remaining time means the next evolution is still hatching.
                return evoInfo.TimeRemainingMs > 0;
            }
        }

        public long CoolDownEndTimestamp { get; set; }

        public SM_FISH_EVOLUTION_INFO GetEvolutionInfo(int evolutionIndex) {
            return evolutionInfos[evolutionIndex];
        }

        /// <summary>
        /// Order matters: the evolutions are replaced before they are initialized with localized
        /// text, and the templates are set before the chained partial updates run, so OnUpdated
        /// fires once at the end with everything in place.
        /// </summary>
        internal void ApplyFullUpdate(SM_FISH_INFO fullInfo)
        {
            this.Rarity = fullInfo.rarity;
            // The array from the packet is taken as-is, replacing the defaults from the
            // constructor.
            this.evolutionInfos = fullInfo.evolutions;
            this.Name = SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format(FISH_SET_NAME_KEY_FORMAT, FishType));

            foreach (var evolution in evolutionInfos)
            {
                evolution.Init(FishType, SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format(FISH_EVOLUTION_NAME_KEY_FORMAT, fullInfo.fishId, evolution.evolution)),
                    SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format(FISH_EVOLUTION_DESC_KEY_FORMAT, fullInfo.fishId, evolution.evolution)));
            }

            foreach (var skin in this.SkinInfos.Values)
            {
                skin.Name = SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format(FISH_SKIN_NAME_KEY_FORMAT, fullInfo.fishId, skin.skinId));
                skin.Desc = SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format(FISH_SKIN_DESC_KEY_FORMAT, fullInfo.fishId, skin.skinId));
            }

            FishLevelTemplates = fullInfo.lvlInfos;
            // Continues down the chain: the stats update sets stats and cooldown, then the basic
            // update sets exp, skin and level and broadcasts.
            ApplyPartialUpdate((SM_FISH_INFO_STATS_UPDATE)fullInfo);
        }

        internal void ApplyPartialUpdate(SM_FISH_INFO_STATS_UPDATE fishStatsUpdate) {
            this.FishStats.UpdateStats(fishStatsUpdate);
            this.CoolDownEndTimestamp = fishStatsUpdate.tournamentCooldownTimestamp;

            ApplyPartialUpdate((SM_FISH_INFO_UPDATE)fishStatsUpdate);
        }

        internal void ApplyPartialUpdate(SM_FISH_INFO_UPDATE updateInfo)
        {
            Exp = updateInfo.exp;
            ActiveSkinId = updateInfo.skinId;
            Level = updateInfo.fishLvl;
            // This is the only broadcast in the full or partial update chain.
            BoardcastFishSetUpdateEvent();
        }

        internal void ApplyEvolutionUdpate(SM_FISH_EVOLUTION_UPDATE fishEvolutionUpdate) {
            Debug.Log("Fish evolution updatE: " + fishEvolutionUpdate + " state :  " + fishEvolutionUpdate.fishState);
            // The packet's evolution number is used as the array index, so it must be 0-based and
            // within TotalEvolutions.
            var evolution = GetEvolutionInfo(fishEvolutionUpdate.evolution);
            evolution.fishState = fishEvolutionUpdate.fishState;
            evolution.fishFinishedBreedingTimeMs = fishEvolutionUpdate.fishFinishedBreedingTimeMs;
            BoardcastFishSetUpdateEvent();
        }

        /// <summary>
        /// Setting a positive cost makes the skin show up in AvailableSkins.
        /// </summary>
        public void UpdateFishSkinInfo( sbyte skinId, int cost)
        {
            SkinInfos[skinId].Cost = cost;
        }

        public bool IsOwnedSkin(sbyte skinId)
        {
            return SkinInfos[skinId].Owned;
        }

        /// <summary>
        /// Marks the skin as owned locally and notifies listeners through ForceUpdate.
        /// </summary>
        public void PurchaseSkin(sbyte skinId)
        {
            SkinInfos[skinId].Owned = true;
            ForceUpdate();
        }

        public void UpdateSelectedSkin(sbyte skinId)
        {
            this.ActiveSkinId = skinId;
            ForceUpdate();
        }

        public void UpdateSelectedState(bool selected)
        {
            this.Selected = selected;
            BoardcastFishSetUpdateEvent();
        }

        public void ForceUpdate() {
            BoardcastFishSetUpdateEvent();
        }

        public bool CanSelectFish()
        {
            return this.evolutionInfos[0].fishState == FishEvolutionState.UNLOCKED;
        }

        /// <summary>
        /// Has an evo that is ready to hatch (locked and enough amount of every items)
        /// </summary>
        public bool HasClaimableEvolution(out sbyte claimableEvolutionId)
        {
            // Takes the first evolution in array order that reports IsReadyToHatch; with none, the
            // out id is 0 and the method returns false, so callers must check the return value
            // rather than the id.
            var claimableEvolution = evolutionInfos.FirstOrDefault(e => e.IsReadyToHatch);
            claimableEvolutionId = claimableEvolution == null ? (sbyte)0 : claimableEvolution.evolution;
            return claimableEvolution != null;
        }

        public IEnumerable<SM_FISH_EVOLUTION_INFO> GetEvolutionInfoByItemId(int itemTemplateId) {
            return evolutionInfos.Where(e => e.RequiresItem(itemTemplateId));
        }

        public bool HasClaimedAllEvolutions() {
            return evolutionInfos.All(e => e.fishState == FishEvolutionState.UNLOCKED);
        }

        /// <summary>
        /// Counts the earlier templates that share this template's bonus type, giving a 0-based
        /// tier; for example, with bonuses [A, B, A, A] and idx 3 the result is 2.
        /// </summary>
        private int GetBonusLevel(int idx) {
            var bonusType = FishLevelTemplates[idx].bonus;
            int bonusLvl = 0;
            for (int i = 0; i < idx; i++) {
                if (FishLevelTemplates[i].bonus == bonusType) bonusLvl++;
            }
            return bonusLvl;
        }

        private FishBonusInfo GetBonus(int i) {
            // Template i unlocks at level i + 1, so at Level 2 indexes 0 and 1 are unlocked and
            // index 2 is locked.
            FishBonusInfo bonus = new FishBonusInfo() {
                 IsLocked = Level - 1 < i,
                bonusType = FishLevelTemplates[i].bonus,
                bonusMod = FishLevelTemplates[i].bonusMod,
                UnlockAtLevel = i + 1,
                BonusLevel = GetBonusLevel(i)
            };
            return bonus;
        }
        
        /// <summary>
        /// Get current bonus (last unlocked bonus), will return the first bonus (locked) if not unlocked any bonus yet.
        /// </summary>
        public FishBonusInfo GetBonus() {
            // At Level 0 this returns index 0 with IsLocked true, matching the summary above.
            return GetBonus(Math.Max(Level - 1, 0));
        }

        public FishBonusInfo[] GetBonuses() {
            FishBonusInfo[] bonuses = new FishBonusInfo[FishLevelTemplates.Length];
            for (int i = 0; i < FishLevelTemplates.Length; i++) {
                bonuses[i] = GetBonus(i);
            }
            return bonuses;
        }

        /// <summary>
        /// Counts evolutions that are still LOCKED but already have every required item collected.
        /// </summary>
        public int GetClaimableFishCount() {
            return evolutionInfos.Count((ei) => ei.fishState == FishEvolutionState.LOCKED && ei.HasCollectedAllItems());
        }

        public int GetHatchableFishCount() {
            return evolutionInfos.Count(ei => ei.IsReadyToHatch);
        }

        /// <summary>
        /// Same lookup as ExpToNextLevelCost but for any level; levels past the table return
        /// int.MaxValue.
        /// </summary>
        public int GetExpRequiredForNextLevel(int level) {
            return level < FishLevelTemplates.Length ? FishLevelTemplates[level].expCost : int.MaxValue;
        }

        public ItemRequiredStatus[] GetGiftableResources() {
            // Flattens the item requirements of every evolution and keeps the uncollected resource
            // items whose rarity ranks below BABY; an item required by several evolutions appears
            // once for each.
            return evolutionInfos.SelectMany(e => e.ItemsRequiredStatus).Where(irs => irs.IsResource && irs.ItemRarity < Rarity.BABY && !irs.IsCollected).ToArray();
        }

        public FishSkinInfo GetFishSkinInfo(sbyte skinId)
        {
            return SkinInfos[skinId];
        }
    }
}
