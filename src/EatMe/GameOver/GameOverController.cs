/*
 * Drives the end-of-match results screen. ShowGameOver turns the server's match-end packet into
 * per-player result stats, gives them to the view and works out the reward options: the fish bowl
 * slot, the coin reward, the force-open cost, and whether a video unlock or a swap is offered. For
 * the local player, if a tournament rank was stored before the game, the screen waits for the
 * tournament leaderboard to load so the rank change can be filled in. Otherwise the screen starts
 * at once. Claims by premium currency or by rewarded video, discards and continues all end in
 * OnBackToLobby, which hides the screen and returns the world to the lobby.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EatMe.Achievement;
using EatMe.Ads;
using EatMe.Analytics;
using EatMe.Config;
using EatMe.FishBowl;
using EatMe.FishCollection;
using EatMe.GameData;
using EatMe.GameOver;
using EatMe.Leaderboard;
using EatMe.Popup;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.UI.Game;
using EatMe.Util;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Audio;
using BranoVex.InAppPurchase;
using BranoVex.Util;
using SmartLocalization;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

namespace EatMe.GameOver
{
	public class GameOverController : SingletonController<GameOverController, GameOverView> {
        public static string bestKillKey = "BestKillCounts";
        public static string bestKillStreakKey = "BestKillStreakCounts";
        public static string bestSizeKey = "BestSize";
		public static string bestTournamentRank = "BestTournamentRank";

		public float gameScrore;

        public event Action OnShowGameOverEvent;
        public event Action OnClosedGameOverEvent;
        public event Action OnMatchOverAnimationCompletedEvent;

        public bool IsShowing {get; private set;}

        private Canvas canvas;

        /// <summary>
        /// Rebuilt on every ShowGameOver, with one entry per player in the order the packet lists
        /// them.
        /// </summary>
        private List<PlayerResultStats> gameEndStats;

        /// <summary>
        /// ShowGameOver offers a swap only when the rewarded slot equals this id, and
        /// OnVideoAdComplete checks this slot's rarity to choose between unlock and swap.
        /// </summary>
        private const sbyte VideoFishBowlId = 4;
        /// <summary>
        /// Set by ClaimRewardByVideo and kept until the ad-completion callback reads it, which then
        /// resets it to -1.
        /// </summary>
        private sbyte unlockSlotId;

        /// <summary>
        /// Positions the player moved to on the results list, duplicates included; Disable counts
        /// only the distinct ones.
        /// </summary>
        private readonly List<int> observedPositionSlotIds = new List<int>();

        // Use this for initialization
        protected override void OnInitialized ()
        {
            base.OnInitialized();

            gameEndStats = new List<PlayerResultStats>();
            
            // Starting hidden goes through Disable, so the viewed-count analytics event is sent
            // once with a count of 0 and OnClosedGameOverEvent fires for any subscriber already
            // attached.
            Disable();

            View.OnMatchOverAnimationCompleted += OnMatchOverAnimationCompleted;
            View.OnClaimRewardByCurrency += ClaimRewardByCurrency;
            View.OnClaimRewardByVideo += ClaimRewardByVideo;
            View.OnRequetingProfile += RequestProfile;
            // Continuing without a reward, discarding it and the claim-reward click all lead to
            // the same lobby return.
            View.OnRequestContinueWithoutReward += OnBackToLobby;
            View.OnDiscardReward += OnBackToLobby;
            View.OnClaimRewardClickedEvent += OnBackToLobby;
            View.OnRequestBonusPopupEvent += OnRequestBonusPopup;
            View.OnShareVideoClickedEvent += ShareVideo;
            View.OnShareImageClickedEvent += ShareImage;
            View.UpdateShareVideoEnable(EveryplayService.Instance.IsSupported);

            // Positions reached during the intro sequence are ignored, so only positions the
            // player looked at are counted.
            View.OnCurrentPositionChanged += (int pos) =>
            {
                if (!View.IsPlayingIntroSequence)
                {
                    observedPositionSlotIds.Add(pos);
                }
            };

            View.OnLeveledUpAnimationEvent += ()
                                       => { PopupController<FishSetLeveledUpPopupController>.Instance.Show(FishCollectionService.Instance.SelectedFishSet); };
            // The thumbnail from Everyplay goes straight to the view as the image to share.
            EveryplayService.Instance.OnThumbnailTextureReadyEvent += View.UpdateShareImage;
        }
	
		public void Enable()
        {
            IsShowing = true;
            // The evolution bar is reset, the continue overlay is hidden and the ambient loop is
            // stopped before the results appear, so none of them stay active behind the screen.
            GameController.Instance.ResetEvolutionProgressBar();
            GameContinueController.Instance.HideGameContinue();
            MonoSingleton<AudioService>.Instance.StopLoopSound(Sound.AmbientWave);
            View.ShowGameOver(true);

            PlayerGameDataService.Instance.AddGamePlayedCount();

            if (OnShowGameOverEvent != null)
                OnShowGameOverEvent();
        }

        public void Disable()
        {
            IsShowing = false;
            View.ShowGameOver(false);
            // Distinct removes repeated visits, so observed positions 3, 5, 3 report 2.
            AnalyticsService.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.GAME_RESULTS_PLAYERS_VIEWED_COUNT, observedPositionSlotIds.Distinct().Count());
            observedPositionSlotIds.Clear();

            if (OnClosedGameOverEvent != null)
                OnClosedGameOverEvent();
        }

		public void ShowGameOver(Calleza.Packets.SM_DEATH_MATCH_END packet)
        {
            var results = packet.result;

			// Cleared so stats from the previous match never mix with this one.
			gameEndStats.Clear ();

            var shouldDelayGameOver = false;

            View.SetVideoButton(MonoSingleton<AdsService>.Instance.RewardableVideoAdReady);
            int pos = 0;
            foreach (var playerResult in results) {
                // Incremented before use, so positions are 1-based: the first result in the packet
                // is position 1.
                pos++;

                var stats = new PlayerResultStats(pos, playerResult, MonoSingleton<WorldService>.Instance.FishLevel, MonoSingleton<WorldService>.Instance.FishExp);
                if (stats.IsMyPlayer)
                {
                    // Only the local player's entry can delay the screen, by waiting on the
                    // tournament leaderboard.
                    shouldDelayGameOver = SetupMyPlayerStats(packet, stats);
                }
                gameEndStats.Add(stats);
            }

			View.GenerateResults (gameEndStats);

            FishBowlRarity? rarity = null;
        
            bool isCanVideoForceUnlock = false;
            // A slot of -1 means no bowl was rewarded, so the coin reward is reported instead.
            if(packet.rewardedFishBlowSlot != -1)
            {
                rarity = FishBowlService.Instance.GetBowlRarityForSlot(packet.rewardedFishBlowSlot);
                var fishBowl = FishBowlService.Instance.GetFishBowl(packet.rewardedFishBlowSlot);
                Debug.Log("fish bowl rarity: " + rarity);
                // Slots above 3, including VideoFishBowlId, or below 0 count as video bowls; the
                // analytics label joins the rarity with the flag, for example a COMMON bowl in
                // slot 4 gives "COMMONTrue".
                var isVideoBowl = packet.rewardedFishBlowSlot > 3 || packet.rewardedFishBlowSlot < 0;
                AnalyticsService.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.GAME_RESULT_REWARDED_FISH_BOWL, rarity + isVideoBowl.ToString());

                // Video force-unlock is offered only when no coins were awarded, the bowl allows
                // video unlocking and an ad is ready right now.
                isCanVideoForceUnlock = packet.coinReward == 0 && fishBowl.CanUnlockedByVideo && MonoSingleton<AdsService>.Instance.RewardableVideoAdReady;
            }
            else
            {
				AnalyticsService.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.GAME_RESULT_REWARDED_COIN , packet.coinReward);
            }
            // With no bowl rewarded the cost is 0.
            int costToUnlock = packet.rewardedFishBlowSlot == -1 ? 0 : FishBowlService.Instance.GetCostToForceOpen(packet.rewardedFishBlowSlot);
		    // A swap needs the reward to be in the video slot and a lowest-rarity reward slot (id
		    // above -1) to exist.
		    bool isCanSwap = packet.rewardedFishBlowSlot == VideoFishBowlId && FishBowlService.Instance.GetLowestRaritySlotIdFromReward() > -1;
            // Not clamped: a limit of 5 with 2 videos watched gives 3 left, and watching more than
            // the limit gives a negative value.
            var videoWatchedLeft = ConfigService.Instance.GetConfigInt(ConfigNames.WATCH_VIDEO_LIMIT) - packet.videoWatchedCount;
		    View.UpdatePlayerStats (rarity, packet.rewardedFishBlowSlot, packet.coinReward, costToUnlock,
		                               isCanVideoForceUnlock, isCanSwap, videoWatchedLeft);

            // When delayed, the leaderboard-loaded handler in SetupMyPlayerStats calls StartScreen
            // instead.
            if (!shouldDelayGameOver)
            {
                View.StartScreen();
            }
		}

        private bool SetupMyPlayerStats(SM_DEATH_MATCH_END packet, PlayerResultStats stats)
        {
            // The stored preference defaults to -1, which means no tournament rank was recorded
            // before this game.
            var rankBeforeGame = int.Parse(ConfigService.Instance.GetPlayerPref(ConfigNames.TOURNAMENT_LAST_RANKING, -1));

            bool delayGameOverShow;
            if (delayGameOverShow = (rankBeforeGame != -1))
            {
                Action<SM_LEADERBOARD> onLeaderbordLoaded = null;
                // The leaderboard request is made before the handler is attached, so the handler
                // only catches a load event that is raised later.
                Singleton<LeaderboardService>.Instance.TryShowLeaderboard(ClientLeaderboardType.TOURAMENT);

                // The handler detaches itself after its first run, so it fires once per match. The
                // rank change is the current position minus the earlier one, for example 10 before
                // and 7 now gives -3.
                onLeaderbordLoaded = (leaderboardData) =>
                {
                    stats.UpdateRankUpInfo((int) leaderboardData.currentPlayerPoints, 
                                        leaderboardData.currentPlayerPosition - rankBeforeGame);
                    View.StartScreen();
                    Singleton<LeaderboardService>.Instance.OnLeaderboardLoadedEvent -= onLeaderbordLoaded;
                };
                Singleton<LeaderboardService>.Instance.OnLeaderboardLoadedEvent += onLeaderbordLoaded;
            }

            // Experience parts are passed in a fixed order: evolution, food, kills, kill streaks.
            stats.InitExpData(new float[]{packet.evoExp, packet.foodExp, packet.killsExp, packet.killStreaksExp});

            return delayGameOverShow;
        }

        private void OnMatchOverAnimationCompleted()
        {
            // The game world is cleared only after the view finishes the match-over animation;
            // listeners are notified afterwards.
            MonoSingleton<WorldService>.Instance.ClearGame();

            if(OnMatchOverAnimationCompletedEvent != null)
            {
                OnMatchOverAnimationCompletedEvent();
            }
		}

        public void OnBackToLobby()
        {
            Debug.Log("BACK TO LOBBY");
            // Counters are reset and lobby music starts before the screen hides, and Disable sends
            // the viewed-positions count before the world switches to the lobby.
            MonoSingleton<AchievementService>.Instance.ResetCounters();
            MonoSingleton<AudioService>.Instance.PlaySoundBGLoop(Sound.Lobby);
            Disable();
            MonoSingleton<WorldService>.Instance.BackToLobby();
		}

        public void ShareVideo()
        {
            Singleton<EveryplayService>.Instance.ShareVideo();
            AnalyticsService.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.SHARE_RESULTS_SCREEN);
        }

        public void ShareImage()
        {
			Singleton<EveryplayService>.Instance.ShareImage();
			AnalyticsService.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.SHARE_RESULTS_SCREEN);
        }

        private void ClaimRewardByCurrency(sbyte slotId)
        {
            int cost = FishBowlService.Instance.GetCostToForceOpen(slotId);
            // With enough premium currency the slot is force-opened (video flag false) and play
            // returns to the lobby. Otherwise a not-enough-diamonds message appears, its OK button
            // opens the shell purchase popup, and the results screen stays up.
            if (PlayerGameDataService.Instance.EnoughPremiumCurrency(cost))
            {
                Singleton<ServiceGameOver>.Instance.UnlockFishBowlForceFully(slotId, false);
                AnalyticsService.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.GAME_RESULT_OPEN_FISHBOWL_BY_CURRENCY, cost);
                OnBackToLobby();
            }
            else
            {
                var title = string.Format(LanguageManager.Instance.GetTextValue("NotEnoughTitle"),
                                        LanguageManager.Instance.GetTextValue(CurrencyType.DIAMOND.ToString()));
                var message = string.Format(LanguageManager.Instance.GetTextValue("NotEnoughMsg"), 
                                            LanguageManager.Instance.GetTextValue(CurrencyType.DIAMOND.ToString()));
                PopupController<GenericPopupController>.Instance.ShowMessage(title, message,
                                                                             LanguageManager.Instance.GetTextValue("Button_Ok"),
                                                                             ShowBuyShellPopup);
            }
        }

        private void ShowBuyShellPopup()
        {
            // The popup is opened through the manager first, then told to show its purchase
            // content.
            PopupManager.Instance.Open<ShellPurchasePopupController>();
            PopupController<ShellPurchasePopupController>.Instance.ShowShellPurchase();
        }

        private void ClaimRewardByVideo(sbyte slotId)
        {
            Debug.Log("trying to unlock bowl by watching ad:" + slotId);
            // Remembered because the ad callback receives no slot.
            unlockSlotId = slotId;
            if (MonoSingleton<AdsService>.Instance.RewardableVideoAdReady)
            {
                MonoSingleton<AdsService>.Instance.ShowRewardableVideoAd(OnVideoAdComplete);
            }
            // Sent even when no ad was ready; in that case nothing is shown and the screen stays
            // up with unlockSlotId still set.
            AnalyticsService.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.GAME_RESULT_OPEN_FISHBOWL_BY_VIDEO);
        }

        private void RequestProfile(long id)
        {
            Singleton<ServiceGameOver>.Instance.RequestProfile(id);
        }

        private void OnVideoAdComplete()
        {
            Debug.Log("on video ad completed ");
            // A COMMON bowl in the video slot unlocks the remembered slot by video. Any other
            // rarity swaps the lowest-rarity reward slot instead. Either way play returns to the
            // lobby.
            if (FishBowlService.Instance.GetBowlRarityForSlot(VideoFishBowlId) == FishBowlRarity.COMMON)
            {
                Singleton<ServiceGameOver>.Instance.UnlockFishBowlForceFully(unlockSlotId, true);
            }
            else
            {
                Singleton<ServiceGameOver>.Instance.SwapFishBowl(FishBowlService.Instance.GetLowestRaritySlotIdFromReward());
            }
            unlockSlotId = -1;
            OnBackToLobby();
        }

	    private void OnRequestBonusPopup()
	    {
            PopupController<BonusPopupController>.Instance.ShowBonusPopup(FishCollectionService.Instance.SelectedFishSet.GetBonuses());
	    }
	}
}
