/*
 * Keeps the client-side state of the player's five fish bowl slots and the templates behind them,
 * and turns server packets into notifications, popups, tutorial resets and analytics. Slot and
 * template data only change when packet listeners receive it: slot updates go into the matching
 * FishBowl, templates are cached by id, and unlock or open results schedule or cancel per-slot
 * local notifications. UI code reaches the same slots through controllers, cost queries and
 * request methods that send unlock, open and force-open packets. A coroutine started at
 * initialisation ticks the unlock timers down once per second. Reward data for an opened bowl is
 * built from the open packet together with the cached template whose id it names.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EatMe.Analytics;
using EatMe.Config;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.Scripts.Util;
using EatMe.Scripts.GameData;
using EatMe.Tutorial;
using EatMe.GameData;
using EatMe.Util;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.InAppPurchase;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using Debug = BranoVex.Util.Debug;

namespace EatMe.FishBowl
{
    /// <summary>
    /// A singleton, so every slot controller and caller shares the one slot array and template
    /// cache.
    /// </summary>
    public class FishBowlService : Singleton<FishBowlService>
    {
        private const string FISH_BOWL_NOTIFICATION_TEMPLATE = "UNLOCK_SLOT_{0}_NOTIFICATION";
        /// <summary>
        /// The slot array is sized by this value, so slot ids 0 to 4 are the only valid indices.
        /// </summary>
        private const int MAX_FISH_BOWLS = 5;
        /// <summary>
        /// Used only by TooManyUnlocksInProgress; at 1, a single bowl with time still counting down
        /// blocks any further unlock.
        /// </summary>
        private const int MAX_CONCURRENT_UNLOCK = 1;
        /// <summary>
        /// The last slot index. GetLowestRaritySlotIdFromReward reads this slot's rarity and leaves
        /// this slot out of its search.
        /// </summary>
        private const int GIANT_TANK_SLOT_ID = 4;

        public bool DoubleUnlockActive;

        /// <summary>
        /// Indexed directly by slot id. Every element is filled once in InitializeFishBowls and
        /// never replaced, so callers keep the same FishBowl objects.
        /// </summary>
        private readonly FishBowl[] fishBowls = new FishBowl[MAX_FISH_BOWLS];
        /// <summary>
        /// Keyed by templateId and filled only by OnReceivedFishBowlTemplates. OpenFishBowlResult
        /// and GetFishBowlTemplate use the indexer, so a lookup for an id that has not arrived
        /// throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<int, FishBowlTemplate> fishBowlTemplates = new Dictionary<int, FishBowlTemplate>();

        public FishBowlService()
        {
        }

        public bool HasTutorialFishBowl
        {
            get
            {
                // Checks IsInited before reading Template, so slots that have not received data
                // yet are skipped.
                return fishBowls.Any(fishBowl => fishBowl.IsInited
                 && fishBowl.Template.rarity == FishBowlRarity.TUTORIAL);
            }
        }

        public bool IsAllFishBowlSlotsInited
        {
            // Becomes true only once every one of the five slots reports IsInited.
            get { return fishBowls.All(fishBowl => fishBowl.IsInited); }
        }

        /// <summary>
        /// Packet listeners are registered first, and the slot array is filled before the timer
        /// loop starts, because that loop reads every element.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            Server.INSTANCE.RegisterPacketListeners(this);
            InitializeFishBowls();
            SetupUnlockTimerDecrementLoop();
            // The helper object is created with its component already attached. No reference to it
            // is kept here.
            new GameObject("_ForgotToUnlockFishBowlHelper", typeof(ForgotToUnlockFishBowlHelper));
        }

        private void InitializeFishBowls()
        {
            for (sbyte i = 0; i < MAX_FISH_BOWLS; i++)
            {
                fishBowls[i] = new FishBowl(i);
            }
        }

        public FishBowlSlotController CreateFishBowlSlotController(int slotId, IFishBowlSlotView slotView)
        {
            return new FishBowlSlotController(fishBowls[slotId], slotView);
        }

        private void SetupUnlockTimerDecrementLoop()
        {
            // Runs on the shared task manager's MonoBehaviour. The loop inside never exits, so the
            // timers tick for the lifetime of that object.
            MonoSingleton<UnityTaskManager>.Instance.StartCoroutine(UpdateTimeLeftOnFishBowls());
        }

        private IEnumerator UpdateTimeLeftOnFishBowls()
        {
            while (true)
            {
                yield return new WaitForSeconds(1);
                // Only bowls that are UNLOCKING and still have time left are decremented, so a
                // timer stops at zero and locked bowls are untouched. For example, 3 seconds left
                // reaches 0 after three ticks and is then left alone.
                foreach (FishBowl fishBowl in fishBowls.Where(fishBowl =>
                    fishBowl.State == FishBowlSlotState.UNLOCKING && fishBowl.TimeLeftUntilUnlockSec > 0))
                {
                    fishBowl.DecrementUnlockTimeLeft();
                }
            }
        }

        public FishBowlRarity GetBowlRarityForSlot(int slotId)
        {
            // Slot ids of 5 or more and EMPTY slots both fall through to COMMON after logging an
            // error, so callers always get a rarity back.
            if (slotId < MAX_FISH_BOWLS)
            {
                if (fishBowls[slotId].State == FishBowlSlotState.EMPTY)
                {
                    Debug.LogError($"No fish bowl available at slotId:{slotId} defaulting to common rarity");
                }
                else
                {
                    return fishBowls[slotId].Template.rarity;
                }
            }
            else
            {
                Debug.LogError($"Invalid slot id:{slotId} defaulting to common rarity");
            }

            return FishBowlRarity.COMMON;
        }

        [PacketListener]
        private void OnFishBowlSlotUpdate(SM_FISHBOWL_SLOT slotPacket)
        {
            // The packet's slotId indexes the array directly. The tutorial check below runs after
            // the update, so it sees the new data.
            fishBowls[slotPacket.slotId].UpdateSlotData(slotPacket);
            // If a tutorial-rarity bowl is present while the lobby tutorial has already moved past
            // NOT_STARTED, the lobby tutorial is reset.
            if (HasTutorialFishBowl && TutorialStateService.Instance.currentLobbyTutorialState > LobbyTutorialState.NOT_STARTED)
            {
                TutorialStateService.Instance.ForceResetLobbyTutorial();
            }
        }

        [PacketListener]
        private void OnUnlockFishbowlResult(SM_UNLOCK_FISHBOWL_SLOT unlockBowlResponse)
        {
            Debug.LogFormat("Unlock fishbowl slot {0} result {1}", unlockBowlResponse.slotId, unlockBowlResponse.result);
            // Failed results are only logged and schedule nothing.
            if (unlockBowlResponse.result == FishBowlUnlockResult.OPERATION_SUCCESSFUL)
            {
                // The notification is due at now plus the template's full unlock time, not the
                // time left. Its alias comes from GetNotificationAlias, so the cancel in
                // OpenFishBowlResult targets the same entry.
                Singleton<ServicePushNotification>.Instance.ScheduleLocalNotificaiton(
                    GetNotificationAlias(unlockBowlResponse.slotId),
                    System.DateTime.Now.AddSeconds(fishBowls[unlockBowlResponse.slotId].Template.totalUnlockTimeSec),
                    FishBowlUtil.RarityTypeToLocalToficationType(fishBowls[unlockBowlResponse.slotId].Template.rarity));
            }
        }

        [PacketListener]
        private void OpenFishBowlResult(SM_OPEN_FISHBOWL_SLOT openBowlResponse)
        {
            Debug.LogFormat("Open fishbowl slot {0} result {1} with {2} rewards", openBowlResponse.slotId, openBowlResponse.result, openBowlResponse.rewards.Length);
            if (openBowlResponse.result == FishBowlOpenResult.OPERATION_SUCCESSFUL)
            {
                // The template comes from the id carried in the response, not from the slot, so
                // templates must have arrived before any open result.
                FishBowlTemplate fishBowlTemplate = fishBowlTemplates[openBowlResponse.fishbowlTemplateId];
                FishBowlRewardData[] fishBowlRewardDatas = GenerateFishBowlRewardData(openBowlResponse,fishBowlTemplate);

                // Counted once for each successful open, whether or not the popup is shown.
                GameDataContainer.PlayerData.TotalOpenedFishBowls++;

                // The popup is skipped when every reward is coins or premium currency. An empty
                // reward list also satisfies All, so it shows no popup either.
                if (!fishBowlRewardDatas.All(r => r.Type == FishBowlRewardType.NORMAL_COINS || r.Type == FishBowlRewardType.PREMIUM_CURRENCY))
                {
                    PopupController<FishBowlRewardPopupController>.Instance.Show(fishBowlRewardDatas, fishBowlTemplate.rarity);
                }

                // Cancels the unlock notification only for slots 0 through 3, so slot 4 is not
                // cancelled here.
                if (openBowlResponse.slotId >= 0 && openBowlResponse.slotId < 4)
                {
                    Singleton<ServicePushNotification>.Instance.CancelLocalNotification(GetNotificationAlias(openBowlResponse.slotId));
                }
            }
        }

        private FishBowlRewardData[] GenerateFishBowlRewardData(SM_OPEN_FISHBOWL_SLOT openBowlResponse, FishBowlTemplate fishBowlTemplate)
        {
            // Output has one entry per server reward, in the same order.
            FishBowlRewardData[] fishBowlRewardDatas = new FishBowlRewardData[openBowlResponse.rewards.Length];
            for (int i = 0; i < openBowlResponse.rewards.Length; i++)
            {
                FishBowlOpenReward reward = openBowlResponse.rewards[i];
                Debug.LogFormat("===== Reward Type : {0} | Id:{1}====", reward.type, reward.extraValue);
                FishBowlRewardData currentReward = fishBowlRewardDatas[i] = new FishBowlRewardData
                {
                    Type = reward.type,
                    Count = reward.value,
                    ExtraValue = reward.extraValue
                };
                // Only item rewards (see IsItem) get affected evolutions, looked up by the
                // reward's extraValue. Every other reward type gets an empty array, never null.
                currentReward.AffectedFishEvolutions = IsItem(reward.type) ?  Singleton<FishCollection.FishCollectionService>.Instance.GetTop3CompletedFishEvolutions(reward.extraValue) : new SM_FISH_EVOLUTION_INFO[]{};
                LogAnalyticsForReward(reward, fishBowlTemplate.rarity);
                // Runs after analytics and fills BeforeRewardCount from the player's current
                // totals.
                SetNewRewardCountValues(currentReward);
            }

            return fishBowlRewardDatas;
        }

        private void LogAnalyticsForReward(FishBowlOpenReward reward, FishBowlRarity rarity)
        {
            if (reward.type == FishBowlRewardType.NORMAL_COINS)
            {
                Singleton<AnalyticsService>.Instance.LogIncreaseCoins(reward.value, rarity.ToString(), "DEFAULT");
            }
            else if (reward.type == FishBowlRewardType.PREMIUM_CURRENCY)
            {
                Singleton<AnalyticsService>.Instance.LogIncreaseShells(reward.value, rarity.ToString(), "DEFAULT");
            }
            else if (IsItem(reward.type))
            {
                Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.FISH_BOWL_REWARD, $"{ItemNameHelper.ToItemNameStr(reward.extraValue)}:{rarity}");
            }
        }

        private void SetNewRewardCountValues(FishBowlRewardData fishBowlRewardData)
        {
            if (fishBowlRewardData.Type == FishBowlRewardType.NORMAL_FISH || fishBowlRewardData.Type == FishBowlRewardType.RARE_FISH || fishBowlRewardData.Type == FishBowlRewardType.EPIC_FISH)
            {
                var fish = Singleton<FishCollection.FishCollectionService>.Instance.GetCollectedFish(fishBowlRewardData.ExtraValue);
                // Subtracts the reward from the current card count and clamps at 0, e.g. 5 owned
                // and 3 rewarded gives 2.
                fishBowlRewardData.BeforeRewardCount = Mathf.Max(0 , fish.OwnedCardsCount - fishBowlRewardData.Count);
            }
            else if (fishBowlRewardData.Type == FishBowlRewardType.NORMAL_COINS)
            {
                // Coin and premium currency values are cast to int and have the reward subtracted,
                // with no clamp, e.g. 1200 coins and a 200 reward gives 1000.
                fishBowlRewardData.BeforeRewardCount = (int)GameDataContainer.PlayerData.coin - fishBowlRewardData.Count;
            }
            else if (fishBowlRewardData.Type == FishBowlRewardType.PREMIUM_CURRENCY)
            {
                fishBowlRewardData.BeforeRewardCount = (int)GameDataContainer.PlayerData.PremiumCurrency - fishBowlRewardData.Count;
            }
            else if (IsItem(fishBowlRewardData.Type))
            {
                // Item counts are read with extraValue cast to short and the reward subtracted,
                // with no clamp.
                fishBowlRewardData.BeforeRewardCount = Singleton<PlayerGameDataService>.Instance.GetItemCount((short)fishBowlRewardData.ExtraValue) - fishBowlRewardData.Count;
            }
        }

        [PacketListener]
        private void OnReceivedFishBowlTemplates(SM_FISHBOWL_TEMPLATES fishbowlTemplates)
        {
            foreach (FishBowlTemplate template in fishbowlTemplates.templates)
            {
                // Entries are added or overwritten by templateId. Templates not in this packet
                // stay cached.
                fishBowlTemplates[template.templateId] = template;
            }
        }
        private string GetNotificationAlias(sbyte slotId)
        {
            // Slot 2, for example, gives "UNLOCK_SLOT_2_NOTIFICATION". Scheduling and cancelling
            // both build the alias here, so they match.
            return string.Format(FISH_BOWL_NOTIFICATION_TEMPLATE, slotId);
        }

        public bool TooManyUnlocksInProgress()
        {
            // A bowl counts as in progress only while it is UNLOCKING with time left. One that has
            // reached 0 no longer blocks.
            return fishBowls.Count(bowl => bowl.State == FishBowlSlotState.UNLOCKING && bowl.TimeLeftUntilUnlockSec > 0) >= MAX_CONCURRENT_UNLOCK;
        }

        public bool HasFishBowlToUnlock()
        {
            // True only when no unlock is counting down and at least one slot is LOCKED.
            return !TooManyUnlocksInProgress() && fishBowls.Count(bowl => bowl.State == FishBowlSlotState.LOCKED) > 0;
        }

        public void OnRequestUnlock(sbyte slotId)
        {
            Debug.LogFormat("Requesting to start unlocking slot {0}", slotId);
            // Only sends the request. Notification scheduling waits for the OPERATION_SUCCESSFUL
            // result in OnUnlockFishbowlResult.
            Server.INSTANCE.SendPacket(new CM_UNLOCK_FISHBOWL_SLOT
            {
                slotId = slotId
            });
        }

        public void RequestForceOpenFishBowl(sbyte slotId, bool byVideo = false)
        {
            var fishBowl = fishBowls[slotId];
            Debug.LogFormat("Requesting to Force Open FishBowl slot {0}, at time {1}", slotId, fishBowl.TimeLeftUntilUnlockSec);
            // Finishing a tutorial bowl also ends the lobby fish bowl tutorial before the request
            // is sent.
            if (fishBowl.Template.rarity == FishBowlRarity.TUTORIAL)
            {
                TutorialStateService.Instance.FinishLobbyFishBowlTutorial();
            }
            // The shell decrease is logged on the client before any server reply, at the cost
            // worked out from the bowl's current state and timer.
            Singleton<AnalyticsService>.Instance.LogDecreaseShells(GetCostToForceOpen(fishBowl.SlotId), AcquireItemSource.FISH_BOWL_FORCE_UNLOCK.ToString(), fishBowl.Template.rarity.ToString());
            Server.INSTANCE.SendPacket(new CM_FORCED_OPEN_FISHBOWL_SLOT
            {
                slotId = slotId,
                timeLeftSec = fishBowl.TimeLeftUntilUnlockSec,
                byVideo = byVideo
            });
        }

        public void RequestOpenFishBowl(sbyte slotId)
        {
            Debug.LogFormat("Requesting to open FishBowl slot {0}", slotId);
            var fishBowl = fishBowls[slotId];
            // Tutorial bowls end the lobby fish bowl tutorial here too, so both open paths finish
            // it.
            if (fishBowl.Template.rarity == FishBowlRarity.TUTORIAL)
            {
                TutorialStateService.Instance.FinishLobbyFishBowlTutorial();
            }
            Server.INSTANCE.SendPacket(new CM_OPEN_FISHBOWL_SLOT
            {
                slotId = slotId
            });
        }

        /// <summary>
        /// Calculates the cost to force open a bowl based on the time left on its unlocking,
        /// or on its full unlock time when it is not unlocking.
        /// </summary>
        public int GetCostToForceOpen(FishBowl fishBowl)
        {
            if (fishBowl.State == FishBowlSlotState.UNLOCKING)
            {
                // Cost is minutes left times the configured per-minute price, rounded up. For
                // example, 100 seconds left at a price of 1.0 is 1.67 minutes, which costs 2.
                return Mathf.CeilToInt((float)(System.TimeSpan.FromSeconds(fishBowl.TimeLeftUntilUnlockSec).TotalMinutes * MonoSingleton<ConfigService>.Instance.GetConfigFloat(ConfigNames.OPEN_FISH_BOWL_PER_MINUTE_COST)));
            }
            // Bowls that are not unlocking are priced on the template's full unlock time, e.g.
            // 3600 seconds at 0.5 per minute costs 30.
            return Mathf.CeilToInt((float)(System.TimeSpan.FromSeconds(fishBowl.Template.totalUnlockTimeSec).TotalMinutes * MonoSingleton<ConfigService>.Instance.GetConfigFloat(ConfigNames.OPEN_FISH_BOWL_PER_MINUTE_COST)));
        }

        public int GetCostToForceOpen(sbyte slotId)
        {
            return GetCostToForceOpen(fishBowls[slotId]);
        }

        public FishBowlTemplate GetFishBowlTemplate(int templateId)
        {
            return fishBowlTemplates[templateId];
        }

        public FishBowl GetFishBowl(int slotId)
        {
            return fishBowls[slotId];
        }

        public int FishBowlCount()
        {
            // Every state other than EMPTY counts, so locked, unlocking and other states all count
            // as bowls.
            return fishBowls.Count(f => f.State != FishBowlSlotState.EMPTY);
        }

        public bool IsItem(FishBowlRewardType type)
        {
            // The eight part and resource types across the four rarities count as items. Fish card
            // rewards such as NORMAL_FISH do not.
            return type == FishBowlRewardType.COMMON_FISH_PART
                    || type == FishBowlRewardType.UNCOMMON_FISH_PART
                    || type == FishBowlRewardType.RARE_FISH_PART
                    || type == FishBowlRewardType.EPIC_FISH_PART
                    || type == FishBowlRewardType.COMMON_FISH_RESOURCE
                    || type == FishBowlRewardType.UNCOMMON_FISH_RESOURCE
                    || type == FishBowlRewardType.RARE_FISH_RESOURCE
                    || type == FishBowlRewardType.EPIC_FISH_RESOURCE;
        }

        public sbyte GetLowestRaritySlotIdFromReward()
        {
            // -1 means no eligible slot and is the value returned on every rejecting path.
            sbyte id = -1;

            //Rarity of the giant tank slot
            FishBowlRarity tankRarity = fishBowls[GIANT_TANK_SLOT_ID].Template.rarity;

            //If common return empty        
            if (tankRarity == FishBowlRarity.COMMON)
            {
                // When the giant tank slot holds a COMMON bowl there is nothing lower, so no slot
                // is offered.
                return id;
            }

            //Get 1st locked common bowl
            FishBowl rewardFishBowl = fishBowls.FirstOrDefault(x => x.Template.rarity == FishBowlRarity.COMMON && x.State == FishBowlSlotState.LOCKED && x.SlotId != GIANT_TANK_SLOT_ID);

            //If no common, get uncommon
            if (rewardFishBowl == null)
            {
                // Each step below runs only if the previous rarity had no locked bowl outside the
                // giant tank slot. Within a rarity the lowest slot index wins.
                rewardFishBowl = fishBowls.FirstOrDefault(x => x.Template.rarity == FishBowlRarity.UNCOMMON && x.State == FishBowlSlotState.LOCKED && x.SlotId != GIANT_TANK_SLOT_ID);
            }

            //If no common or uncommon, get rare
            if (rewardFishBowl == null)
            {
                rewardFishBowl = fishBowls.FirstOrDefault(x => x.Template.rarity == FishBowlRarity.RARE && x.State == FishBowlSlotState.LOCKED && x.SlotId != GIANT_TANK_SLOT_ID);
            }

            //If all above fail, get epic
            if (rewardFishBowl == null)
            {
                rewardFishBowl = fishBowls.FirstOrDefault(x => x.Template.rarity == FishBowlRarity.EPIC && x.State == FishBowlSlotState.LOCKED && x.SlotId != GIANT_TANK_SLOT_ID);
            }

            //If all other except Giant fail, get Giant
            if (rewardFishBowl == null)
            {
                // Locked GIANT_TANK or MAGICAL_TANK bowls in other slots are tried last, before
                // giving up.
                rewardFishBowl = fishBowls.FirstOrDefault(x => x.Template.rarity == FishBowlRarity.GIANT_TANK && x.State == FishBowlSlotState.LOCKED && x.SlotId != GIANT_TANK_SLOT_ID);
            }

            //Last case, try to get magical
            if (rewardFishBowl == null)
            {
                 rewardFishBowl = fishBowls.FirstOrDefault(x => x.Template.rarity == FishBowlRarity.MAGICAL_TANK && x.State == FishBowlSlotState.LOCKED && x.SlotId != GIANT_TANK_SLOT_ID);
            }

            // With no match at any rarity, -1 is returned right after this.
            id = rewardFishBowl == null ? (sbyte)-1 : rewardFishBowl.SlotId;

            if (rewardFishBowl == null)
            {
                return id;
            }

            FishBowlRarity rewardRarity = rewardFishBowl.Template.rarity;

            Debug.LogFormat("LOWEST RARITY == {0} ID :: {1}", rewardRarity, id);

            //If reward rarity common, always safe to carry on
            if (rewardRarity == FishBowlRarity.COMMON)
            {
                // A COMMON result is returned for any non-COMMON tank rarity.
                return id;
            }

            //If it's not, do a check
            switch (tankRarity)
            {
                // Each case accepts the found bowl only if its rarity is below the tank's, e.g. an
                // EPIC tank accepts UNCOMMON or RARE but rejects an EPIC result.
                case FishBowlRarity.RARE:
                    if (rewardRarity == FishBowlRarity.UNCOMMON)
                    {
                        return id;
                    }
                    break;

                case FishBowlRarity.EPIC:
                    if (rewardRarity == FishBowlRarity.UNCOMMON || rewardRarity == FishBowlRarity.RARE)
                    {
                        return id;
                    }
                    break;

                case FishBowlRarity.GIANT_TANK:
                    if (rewardRarity == FishBowlRarity.UNCOMMON || rewardRarity == FishBowlRarity.RARE || rewardRarity == FishBowlRarity.EPIC)
                    {
                        return id;
                    }
                    break;

                case FishBowlRarity.MAGICAL_TANK:
                    if (rewardRarity == FishBowlRarity.UNCOMMON || rewardRarity == FishBowlRarity.RARE ||
                        rewardRarity == FishBowlRarity.EPIC || rewardRarity == FishBowlRarity.GIANT_TANK)
                    {
                        return id;
                    }
                    break;

                case FishBowlRarity.SUPER_MAGICAL_TANK:
                    if (rewardRarity == FishBowlRarity.UNCOMMON || rewardRarity == FishBowlRarity.RARE ||
                        rewardRarity == FishBowlRarity.EPIC || rewardRarity == FishBowlRarity.GIANT_TANK || rewardRarity == FishBowlRarity.MAGICAL_TANK)
                    {
                        return id;
                    }
                    break;

                // Tank rarities without a case of their own return the found id without a
                // comparison.
                default:
                    return id;
            }

            // Reached only when a listed case rejects the found rarity.
            return (sbyte)-1;
        }
    }
}
