/*
 * Keeps the client's copy of the player's fish collection, keyed by fish id, and keeps it in step
 * with the server. Packet handlers marked with PacketListener build or patch FishSet entries and
 * then raise C# events so other code can refresh. The public action methods send a request packet
 * and often change the local evolution state at once. A failed unlock or claim result later
 * reverts that state. Most handlers end by recounting upgradable fishes, so coin, collection, skin
 * and selection changes all refresh that single count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calleza.Enums;
using Calleza.Packets;
using UnityEngine;
using EatMe.Character;
using EatMe.Config;
using EatMe.Analytics;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;
using Object = System.Object;
using Debug = BranoVex.Util.Debug;
using EatMe.GameData;
using EatMe.PushNotification;
using BranoVex.InAppPurchase;
using EatMe.Shop;
using SmartLocalization;
using EatMe.Popup;
using EatMe.UI.Announcements;
namespace EatMe.FishCollection
{
    public class FishCollectionService : Singleton<FishCollectionService>
    {
        /// <summary>
        /// Alias for a local notification, built by GetNotificationAlias; for fish 2, evolution 1
        /// it gives "UNLOCK_EVO_2_1_NOTIFICATION". The alias scheduled on an unlock success is the
        /// same one cancelled on a claim success.
        /// </summary>
        private const string FISH_EVO_NOTIFICATION_TEMPLATE = "UNLOCK_EVO_{0}_{1}_NOTIFICATION";

        /// <summary>
        /// Every event starts with an empty delegate, so raising it with no subscribers does not
        /// throw a NullReferenceException.
        /// </summary>
        public event Action<sbyte, sbyte> OnSelectedFishEvent = delegate { };
        public event Action<sbyte, sbyte> OnSelectedSkinEvent = delegate { };
        public event Action<FishSet> OnReceivedCollectableFish = delegate { };
        public event Action<int, int> OnCollectedEvolutionCountUpdateEvent = delegate { };
        public event Action<int> OnUpgradableFishesUpdated = delegate { };
        public event Action<FishSet> OnFishSetLeveledUp = delegate { };

        /// <summary>
        /// Maps fish id to its FishSet. Many handlers read it with the indexer, so their fish id
        /// must already be present or a KeyNotFoundException is thrown.
        /// </summary>
        private readonly Dictionary<sbyte, FishSet> fishCollection = new Dictionary<sbyte, FishSet>();

        /// <summary>
        /// The last total from UpdateUpgradableFishes: hatchable plus claimable evolutions across
        /// all sets.
        /// </summary>
        private int _upgradableFishes;

        public FishSet SelectedFishSet { get; private set; }

        /// <summary>
        /// These totals are recomputed on each read by walking every set, so they are never stale
        /// but cost a full pass each time.
        /// </summary>
        public int TotalEvolutions { get { return fishCollection.Values.Sum(fishSet => fishSet.TotalEvolutions); } }

        public int CollectedEvolutions { get { return fishCollection.Values.Sum(fishSet => fishSet.CollectedEvolutions); } }

        /// <summary>
        /// A set counts as unlocked as soon as any one of its evolutions is collected.
        /// </summary>
        public int UnlockedFishSetCount { get { return fishCollection.Values.Count(fishSet => fishSet.CollectedEvolutions > 0); } }

        /// <summary>
        /// Registering packet listeners here is what routes the PacketListener methods below. Coin
        /// changes trigger a recount of upgradable fishes, and store product updates feed skin
        /// prices. The new GameObject carries a ForgotToUnlockFishEvoHelper component.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            Server.INSTANCE.RegisterPacketListeners(this);

            PlayerGameDataService.Instance.OnPlayerCoinUpdated += UpdateUpgradableFishes;
            MonoSingleton<ServiceIAP>.Instance.OnProductsUpdated += OnProductsUpdated;

            new GameObject("_ForgotToUnlockFishEvoHelper", typeof(ForgotToUnlockFishEvoHelper));
        }

        // The skins sold in the store: their prices make them show in the skin panel (FishSet.AvailableSkins).
        private void OnProductsUpdated()
        {
            foreach (AppProduct product in MonoSingleton<ServiceIAP>.Instance.Products.Where(p => p.ProductType == ProductType.SKIN))
            {
                UpdateFishSkinInfo((sbyte)product.ExtraVal1, product.ExtraVal2, (long)product.Cost);
            }
        }

        private string GetNotificationAlias(sbyte fishId, sbyte evoId)
        {
            return String.Format(FISH_EVO_NOTIFICATION_TEMPLATE, fishId, evoId);
        }

        #region Server Packet Response Handler

        [PacketListener]
        private void OnSelectFishResponse(SM_SELECTED_FISH selectedFishData)
        {
            BranoVex.Util.Debug.LogFormat("New selected fish is now {0}", selectedFishData.fishId);
            UpdateSelectedFish(selectedFishData.fishId);

            OnSelectedFishEvent(SelectedFishSet.FishId,SelectedFishSet.ActiveSkinId);
           
        }

        [PacketListener]
        private void OnReceivedFishCollection(SM_FISH_COLLECTION fishCollectionData)
        {

            Debug.Log("===>SM_FISH_COLLECTION :: ");
            foreach (SM_FISH_INFO fishInfo in fishCollectionData.fishes)
            {
                CreateCollectedFish(fishInfo);
            }
            // The lobby hatch tutorial is finished when fish 0 already has evolution 1 UNLOCKED.
            if (GetCollectedFish(0).GetEvolutionInfo(1).fishState == FishEvolutionState.UNLOCKED)
            {
                Singleton<TutorialStateService>.Instance.FinishLobbyHatchTutorial();
            }

            OnCollectedEvolutionCountUpdateEvent(CollectedEvolutions, TotalEvolutions);
            // The flag must be set before the stored skins are applied, because
            // OnReceiveBoughtSkins checks it to decide whether to apply skins at once or leave
            // them for this method.
            isFishCollectionReceived = true;

            // The bought skins packet may have arrived before the collection did. It was stored,
            // so it is replayed here once the sets exist.
            if (boughtSkins != null)
            {
                foreach (SM_BOUGHT_SKIN skin in boughtSkins.skins)
                {
                    fishCollection[skin.fishId].PurchaseSkin(skin.skinId);
                }
            }

            UpdateUpgradableFishes();
        }

        [PacketListener]
        private void OnReceiveFishFullUpdate(SM_FISH_INFO fullFishInfoUpdate)
        {
            FishSet fishSet;
            if (fishCollection.TryGetValue(fullFishInfoUpdate.fishId, out fishSet))
            {
                fishSet.ApplyFullUpdate(fullFishInfoUpdate);
            }
            else
            {
                CreateCollectedFish(fullFishInfoUpdate);
                fishSet = fishCollection[fullFishInfoUpdate.fishId];
            }
            fishSet.ApplyPartialUpdate(fullFishInfoUpdate);
            
            UpdateUpgradableFishes();

            OnCollectedEvolutionCountUpdateEvent(CollectedEvolutions, TotalEvolutions);
        }

        [PacketListener]
        private void OnReceiveFishUpdate(SM_FISH_INFO_UPDATE fishInfoUpdate)
        {
            // The fish id must already exist; this handler never creates a set.
            FishSet selectedFishSet = fishCollection[fishInfoUpdate.fishId];

            // The level is compared before ApplyPartialUpdate, because after the update the set's
            // Level would already match the packet. Example: level 3 with fishLvl 4 raises
            // OnFishSetLeveledUp once.
            bool isLeveledUp = (selectedFishSet.Level != fishInfoUpdate.fishLvl);
            Debug.LogWarning("SM_FISH_INFO_UPDATE received : " + fishInfoUpdate.skinId);
            selectedFishSet.ApplyPartialUpdate(fishInfoUpdate);

            if (isLeveledUp)
            {
                OnFishSetLeveledUp(selectedFishSet);
                Debug.LogWarning("Fish Leveled Up!!!");
            }

            UpdateUpgradableFishes();
        }

        [PacketListener]
        private void OnReceiveFishEvolutionUpdate(SM_FISH_EVOLUTION_UPDATE fishEvolutionUpdate)
        {
            // Evolution changes can alter the collected count, so the collected/total event is
            // raised again. The stats-only handler below does not raise it.
            fishCollection[fishEvolutionUpdate.fishId].ApplyEvolutionUdpate(fishEvolutionUpdate);
            UpdateUpgradableFishes();

            OnCollectedEvolutionCountUpdateEvent(CollectedEvolutions, TotalEvolutions);
        }

        [PacketListener]
        private void OnReceiveStatsUpdate(SM_FISH_INFO_STATS_UPDATE statsUpdate)
        {
            fishCollection[statsUpdate.fishId].ApplyPartialUpdate(statsUpdate);
            UpdateUpgradableFishes();
        }

        /// <summary>
        /// These two fields let the bought-skins and collection packets arrive in either order.
        /// Whichever comes second applies the skins.
        /// </summary>
        bool isFishCollectionReceived;
        SM_BOUGHT_SKINS boughtSkins;

        [PacketListener]
        private void OnReceiveBoughtSkins(SM_BOUGHT_SKINS boughtSkins)
        {
            Debug.Log("===>SM_BOUGHT_SKINS :: ");
            // The packet is always kept, even when it is applied at once. A later collection
            // packet rebuilds the sets and then re-applies these skins.
            this.boughtSkins = boughtSkins;
            if (isFishCollectionReceived)
            {
                foreach (SM_BOUGHT_SKIN skin in boughtSkins.skins)
                {
                    fishCollection[skin.fishId].PurchaseSkin(skin.skinId);
                }
            }
        }

        [PacketListener]
        private void OnReceiveBoughtSkin(SM_BOUGHT_SKIN boughtSkin)
        {

            Debug.Log("===>SM_BOUGHT_SKIN : FishId: " + boughtSkin.fishId + " skin ID : " + boughtSkin.skinId);
            // The fish id must be in the collection. After recording the purchase, the skin is
            // selected through SelectSkin, and the skin event is raised without waiting for a
            // server select-skin reply.
            fishCollection[boughtSkin.fishId].PurchaseSkin(boughtSkin.skinId);

            SelectSkin(boughtSkin.fishId, boughtSkin.skinId);

            OnSelectedSkinEvent(boughtSkin.fishId, boughtSkin.skinId);

            UpdateUpgradableFishes();
        }

        [PacketListener]
        private void OnReceiveFishSkinUpdate(SM_SELECT_SKIN selectSkin)
        {
            Debug.Log("===>SM_SELECT_SKIN :: " + "FishId: " +selectSkin.fishId + " skin ID : " + selectSkin.skinId);
            // This is the server's confirmation of a skin choice. It updates only the set's active
            // skin; the overall selected fish is left unchanged.
            fishCollection[selectSkin.fishId].UpdateSelectedSkin(selectSkin.skinId);

            OnSelectedSkinEvent(selectSkin.fishId, selectSkin.skinId);

            UpdateUpgradableFishes();
        }

        [PacketListener]
        private void OnReceivedClaimFishResults(SM_CLAIM_FISH_RESULT claimFishResult)
        {
            // If a claim fails, the evolution returns to BREEDING, undoing the UNLOCKED state set
            // by ClaimEvolution.
            HandleUnlockResult(claimFishResult.fishId, claimFishResult.evolutionId, claimFishResult.result, FishEvolutionState.BREEDING);
            if (claimFishResult.result == FishUnlockResult.SUCCESS)
            {
                // Cancels the reminder scheduled by OnReceiveUnlockFishResults for the same fish
                // and evolution.
                Singleton<ServicePushNotification>.Instance.CancelLocalNotification(GetNotificationAlias(claimFishResult.fishId, claimFishResult.evolutionId));

                FishSet fishSet = fishCollection[claimFishResult.fishId];
                SM_FISH_EVOLUTION_INFO fishEvolutionInfo = fishSet.GetEvolutionInfo(claimFishResult.evolutionId);

                // Days since registration comes from the local clock minus the registration date,
                // as fractional days. Example: 36 hours gives 1.5.
                Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.CLAIMED_FISH_BY_DAYS, fishEvolutionInfo.Name, (float)(DateTime.Now - BranoVex.Util.DateUtil.GetDateTime(GameDataContainer.PlayerData.PlayerStats.registrationDate)).TotalDays);
                Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.CLAIMED_FISH_BY_GAMES_PLAYED, fishEvolutionInfo.Name, GameDataContainer.PlayerData.PlayerStats.gamesPlayed);
                Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.CLAIMED_FISH_SET_BY_BOWLS_OPENED, fishEvolutionInfo.Name, GameDataContainer.PlayerData.TotalOpenedFishBowls);

                // The set-level analytics are sent only on the claim that completes the whole set,
                // in addition to the evolution events above.
                if (fishSet.HasClaimedAllEvolutions())
                {
                    Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.CLAIMED_FISH_SET_BY_DAYS, fishSet.Name, (float)(DateTime.Now - BranoVex.Util.DateUtil.GetDateTime(GameDataContainer.PlayerData.PlayerStats.registrationDate)).TotalDays);
                    Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.CLAIMED_FISH_SET_BY_GAMES_PLAYED, fishSet.Name, GameDataContainer.PlayerData.PlayerStats.gamesPlayed);
                    Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.CLAIMED_FISH_SET_BY_BOWLS_OPENED, fishSet.Name, GameDataContainer.PlayerData.TotalOpenedFishBowls);
                }
            }
        }

        [PacketListener]
        private void OnReceiveUnlockFishResults(SM_UNLOCK_FISH_RESULT unlockFishResult)
        {
            // On success, a local notification is scheduled for now plus the evolution's remaining
            // time. Example: 7,200,000 ms remaining fires two hours ahead. The fish must be in the
            // collection, or GetCollectedFish returns null and this line throws.
            if (unlockFishResult.result == FishUnlockResult.SUCCESS)
            {
                Singleton<ServicePushNotification>.Instance.ScheduleLocalNotificaiton(
                    GetNotificationAlias(unlockFishResult.fishId, unlockFishResult.evolutionId),
                    DateTime.Now.AddMilliseconds(GetCollectedFish(unlockFishResult.fishId).GetEvolutionInfo(unlockFishResult.evolutionId).TimeRemainingMs),
                    LocalNotificationType.UNLOCKED_FISH_EVO);
            }

            // On failure, the evolution goes back to LOCKED, undoing the BREEDING state set by
            // StartBreeding.
            HandleUnlockResult(unlockFishResult.fishId, unlockFishResult.evolutionId, unlockFishResult.result, FishEvolutionState.LOCKED);
        }

        /// <summary>
        /// Shared by the unlock and claim results. Success only logs; any other result writes the
        /// given fallback state into the evolution info.
        /// </summary>
        private void HandleUnlockResult(sbyte fishId, sbyte evolutionId, FishUnlockResult result, FishEvolutionState stateToRevertToOnFail)
        {
            if (result == FishUnlockResult.SUCCESS)
            {
                BranoVex.Util.Debug.LogFormat("Successfully claimed fish {0} evolution {1}", fishId, evolutionId);
            }
            else
            {
                BranoVex.Util.Debug.LogErrorFormat("ERROR claiming fish {0} evolution {1} because {2}", fishId, evolutionId, result);
                fishCollection[fishId].GetEvolutionInfo(evolutionId).fishState = stateToRevertToOnFail;
            }
        }

        
        /// <summary>
        /// Builds a LOCKED evolution with fixed unlock costs (items 0, 1 and 2 for 10, 20 and 30)
        /// and fixed fish and skill stats, numbered by the given evolution id.
        /// </summary>
        private SM_FISH_EVOLUTION_INFO CreateFakeEvolutionInfo(sbyte evolutionId)
        {
            
            SM_FISH_EVOLUTION_INFO fakeEvolution = new SM_FISH_EVOLUTION_INFO()
            {
                evolution = evolutionId,
                fishState = FishEvolutionState.LOCKED,
                unlockCosts = new SM_ITEM_INFO[]
                {
                    new SM_ITEM_INFO() { itemId = 0, amount = 10 },
                    new SM_ITEM_INFO() { itemId = 1, amount = 20 },
                    new SM_ITEM_INFO() { itemId = 2, amount = 30 },
                },
                data = new FishData()
                {
                    speed = 10f,
                    splitDistance = 2f,
                    evolutionFoodCost = 20,
                    soundFxLvl = 1,
                    skill = new SM_SKILL_INFO()
                    {
                        skillId = 0,
                        skillLvl = 1,
                        name = "FAKE SKILL",
                        description = "THIS is a fake skill description",
                        skillType = SkillType.AREA_DMG,
                        foodCost = 10,
                        foodCostMod = 0.1f,
                        cooldownMs = 1000,
                        statType = SkillStatType.CHARGING_TIME,
                        statValue = 10,
                        statType2 = SkillStatType.DISTANCE,
                        statValue2 = 20
                    }
                }
            };
            return fakeEvolution;
        }


        private void CreateCollectedFish(SM_FISH_INFO fishInfo)
        {
            // A new FishSet always replaces the old one, so earlier skin purchases or selection
            // flags on that set are not carried over.
            FishSet fishSet = new FishSet(fishInfo.fishId, fishInfo.rarity);
            fishCollection[fishInfo.fishId] = fishSet;

            // When the server sends no evolutions, three generated entries with ids 0, 1 and 2 are
            // written into the packet itself before the full update uses them.
            if (fishInfo.evolutions == null || fishInfo.evolutions.Length == 0)
            {
                Debug.LogWarningFormat("=== CollectableFish {0} doesn't got evolutions info , creating fake evolutions info ===", fishSet.FishType);
                fishInfo.evolutions = new SM_FISH_EVOLUTION_INFO[3];
               
                for (int i = 0; i < 3; i++)
                {
                    fishInfo.evolutions[i] = CreateFakeEvolutionInfo((sbyte)i);
                }
            }

            fishSet.ApplyFullUpdate(fishInfo);


            // Raised after the full update, so listeners see a fully populated set.
            OnReceivedCollectableFish(fishSet);
        }

        #endregion

        #region Client Action API

        public void SelectFish(sbyte fishId)
        {
            // Nothing is sent when the fish is already selected. Otherwise local selection changes
            // at once, before the server answers with SM_SELECTED_FISH.
            if (SelectedFishSet.FishId != fishId)
            {
                UpdateSelectedFish(fishId);
                Server.INSTANCE.SendPacket(new CM_SELECT_FISH() { fishId = fishId });


            }
        }

        public void UpdateSelectedFish(sbyte fishId)
        {
            // The old set's selected flag is cleared before the new one is set, so at most one set
            // is marked selected. SelectedFishSet is null only before the first selection.
            if (SelectedFishSet != null)
            {
                SelectedFishSet.UpdateSelectedState(false);
            }

            SelectedFishSet = fishCollection[fishId];
            SelectedFishSet.UpdateSelectedState(true);
            // The fish id is cast straight to FishType, so the enum values are assumed to match
            // fish ids.
            GameDataContainer.SelectedFish = (FishType)SelectedFishSet.FishId;

            // Re-applies the set's own active skin so skin listeners fire for the newly selected
            // fish.
            fishCollection[SelectedFishSet.FishId].UpdateSelectedSkin(SelectedFishSet.ActiveSkinId);
            OnSelectedSkinEvent(SelectedFishSet.FishId, SelectedFishSet.ActiveSkinId);

            UpdateUpgradableFishes();
            Debug.LogFormat("==== UpdateSelectedFish : {0}", fishId);
        }

        public void SelectSkin(sbyte fishId, sbyte skinId)
        {
            // An owned skin only needs a select request. An unowned one goes through the shop item
            // and purchase flow below.
            if (fishCollection[fishId].IsOwnedSkin(skinId))
            {
                Server.INSTANCE.SendPacket(new CM_SELECT_SKIN() { fishId = fishId, skinId = skinId });
            }
            else
            {
                // The shop item id combines fish and skin ids. Example: fish 3, skin 2 gives 3 * 4
                // + 2 = 14.
                int skinItemId = (fishId * 4) + skinId;
                ShopItem item = Singleton<ShopService>.Instance.GetFishSkinShopItem(skinItemId);

                if(item == null)
                {
                    Debug.Log("SHOP ITEM IS NULL FOR SkinItemId = " + skinItemId);
                    return;
                }
                
                if (item.CanBuy())
                {
                    // Buying a skin for a fish the player has not unlocked needs a Yes in the
                    // confirmation popup. Only the Yes callback starts the purchase.
                    if(!item.IsFishUnlocked())
                    {
                        MonoSingleton<PopupManager>.Instance.Open<GenericPopupController>();
                        PopupController<GenericPopupController>.Instance.ShowQuestion("Confirmation", "You don't own a fish. Are you sure you want to buy this skin for this fish?","Yes","No",
                            () =>
                            {
                                MonoSingleton<ServiceIAP>.Instance.PurchaseConsumableProduct(item.ProductId, AcquireItemSource.BUY_SKIN);
                            });
                       
                    }
                    else if(item.IsSkinAlreadyPurchased())
                    {
                        Singleton<ServiceAnnouncements>.Instance.ShowAnnouncement(AnnouncementType.SKIN_ALREADY_OWNED, string.Format(LanguageManager.Instance.GetTextValue(AnnouncementType.SKIN_ALREADY_OWNED.ToString()), 
                                        item.ItemName));
                    }
                    else
                    {
                        MonoSingleton<ServiceIAP>.Instance.PurchaseConsumableProduct(item.ProductId, AcquireItemSource.BUY_SKIN);
                    }
                }
                else
                {
                    // When the item cannot be bought, a not-enough-diamonds message is shown. Its
                    // Shop button opens the shell purchase popup.
                    string title = string.Format(LanguageManager.Instance.GetTextValue("NotEnoughTitle"), LanguageManager.Instance.GetTextValue(CurrencyType.DIAMOND.ToString()));
                    string message = string.Format(LanguageManager.Instance.GetTextValue("NotEnoughMsg"), LanguageManager.Instance.GetTextValue(CurrencyType.DIAMOND.ToString()));
                    MonoSingleton<PopupManager>.Instance.Open<GenericPopupController>();
                    PopupController<GenericPopupController>.Instance.ShowMessage(title, message, LanguageManager.Instance.GetTextValue("Shop"),
                        () =>
                        {
							ShowBuyShellPopup();
                        });
                }
            }
        }

        private void ShowBuyShellPopup()
        {
            MonoSingleton<PopupManager>.Instance.Open<ShellPurchasePopupController>();
            PopupController<ShellPurchasePopupController>.Instance.ShowShellPurchase();
        }


        /// <summary>
        /// Takes an int but looks up by sbyte. A missing id logs an error and returns null, so
        /// callers must handle null.
        /// </summary>
        public FishSet GetCollectedFish(int fishId)
        {
            FishSet  fishSet = null;
            if (!fishCollection.TryGetValue((sbyte)fishId, out fishSet))
            {
                Debug.LogErrorFormat("GetCollectedFish Failed :{0}", fishId);
            }
            return fishSet;
        }
        /// <summary>
        /// The short skin id is narrowed to sbyte and the long cost to int. An unknown fish id only
        /// logs, so prices for fish not yet received are dropped.
        /// </summary>
        public void UpdateFishSkinInfo(sbyte fishId,short SkinId,Int64 Cost)
        {
            FishSet fishSet = null;
            if (fishCollection.TryGetValue(fishId, out fishSet))
            {
                fishSet.UpdateFishSkinInfo((sbyte)SkinId, (int)Cost);
            }
            else
            {
                Debug.Log("FISH SET IS NULL FOR SETTING UP COST");
            }
        }

        public FishSet GetSelectedFish()
        {
            return SelectedFishSet;
        }

        private void UpdateUpgradableFishes()
        {
            // Example: one set with 1 hatchable and 2 claimable plus another with 0 and 1 gives 4.
            // Listeners get the new total even when it has not changed.
            _upgradableFishes = fishCollection.Values.Sum(
                fishSet => { return fishSet.GetHatchableFishCount() + fishSet.GetClaimableFishCount(); });
            OnUpgradableFishesUpdated(_upgradableFishes);
        }

        public bool HasFishEvoToCollect()
        {
            return fishCollection.Values.Any(fishSet => fishSet.GetClaimableFishCount() > 0);
        }

        /// <summary>
        /// The local state becomes BREEDING right after sending. OnReceiveUnlockFishResults reverts
        /// it to LOCKED if the server refuses.
        /// </summary>
        public void StartBreeding(sbyte fishId, sbyte evolutionId)
        {
            BranoVex.Util.Debug.LogFormat("=== Sending CM_UNLOCK_FISH to StartBreeding {0} | {1} ===", fishId, evolutionId);
            Server.INSTANCE.SendPacket(new CM_UNLOCK_FISH() { fishId = fishId, evolutionId = evolutionId });

            fishCollection[fishId].GetEvolutionInfo(evolutionId).fishState = FishEvolutionState.BREEDING;
        }

        public void SpeedupBreeding(sbyte fishId, sbyte evolutionId, long timeLeftMs)
        {
            BranoVex.Util.Debug.LogFormat("=== Sending CM_CLAIM_FISH_NOW to SpeedupBreeding {0} | {1} | {2} ===", fishId, evolutionId, timeLeftMs);
            // Seconds are found by integer division, so partial seconds are dropped. Example:
            // 90,500 ms is sent as 90.
            Server.INSTANCE.SendPacket(new CM_CLAIM_FISH_NOW() { fishId = fishId, evolutionId = evolutionId, timeLeftSec = (int)(timeLeftMs / 1000)});

            SM_FISH_EVOLUTION_INFO fishEvolutionInfo = fishCollection[fishId].GetEvolutionInfo(evolutionId);
            // The evolution is marked UNLOCKED locally before any server reply. The analytics
            // value is the cost computed locally by GetCostToSpeedupBreeding.
            fishEvolutionInfo.fishState = FishEvolutionState.UNLOCKED;

            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.SPEEDUP_BREEDING, fishEvolutionInfo.Name, GetCostToSpeedupBreeding(timeLeftMs));
        }

        public void ClaimEvolution(sbyte fishId, sbyte evolutionId)
        {
            BranoVex.Util.Debug.LogFormat("=== Sending CM_CLAIM_FISH to ClaimEvolution {0} | {1} ===", fishId, evolutionId);
            // Marked UNLOCKED at once. A failed SM_CLAIM_FISH_RESULT sets it back to BREEDING.
            Server.INSTANCE.SendPacket(new CM_CLAIM_FISH() { fishId = fishId, evolutionId = evolutionId});

            fishCollection[fishId].GetEvolutionInfo(evolutionId).fishState = FishEvolutionState.UNLOCKED;
        }

        public int GetCostToSpeedupBreeding(long timeRemainingMs)
        {
            // Cost is the configured per-minute price times the minutes left, truncated to int.
            // Example: price 2.0 and 100,000 ms is 2.0 * 1.667, about 3.33, which gives 3.
            return (int)(MonoSingleton<ConfigService>.Instance.GetConfigFloat(ConfigNames.CLAIM_FISH_PER_MINUTE_COST) * (timeRemainingMs / 1000f / 60f));
        }

        public SM_FISH_EVOLUTION_INFO[] GetTop3CompletedFishEvolutions(int itemTemplateId)
        {
            // Gathers every LOCKED evolution across all sets that needs this item and has not
            // collected it before. These are ordered by collected progress, highest first, and at
            // most three are returned. There may be fewer, or none.
            return fishCollection.Values.SelectMany(f => f.GetEvolutionInfoByItemId(itemTemplateId).Where(e => e.fishState == FishEvolutionState.LOCKED && !e.GetItemRequireStatus(itemTemplateId).IsCollectedBefore)).OrderByDescending(e => e.GetCollectedProgressPercentage()).Take(3).ToArray(); 
        }

        public void ForceUpdateFishWithItem(short itemId)
        {
            // Only sets with at least one evolution needing this item are forced to update.
            foreach (FishSet fishSet in fishCollection.Values.Where(f => f.GetEvolutionInfoByItemId(itemId).Any()))
            {
                fishSet.ForceUpdate();
            }
        }

        public ItemRequiredStatus[] GetGiftableResources()
        {
            // Joins the giftable resources of all sets and keeps one entry per TemplateId: the
            // first found in dictionary enumeration order.
            return fishCollection.Values.SelectMany(f => f.GetGiftableResources()).GroupBy(x => x.TemplateId).Select(y => y.First()).ToArray();
        }

        public FishSet[] GetCollectedFishSets()
        {
            // Returns only the sets where OwnsFish is true, while GetAllFishSets returns every
            // received set. Both return new arrays, so the dictionary itself is never exposed.
            return fishCollection.Values.Where(f => f.OwnsFish).ToArray();
        }

        public FishSet[] GetAllFishSets()
        {
            return fishCollection.Values.ToArray();
        }

        #endregion
    }
}
