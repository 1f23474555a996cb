/*
 * Runs the reward step that closes the tutorial. OnStart asks TutorialStateService for the
 * tutorial reward and waits for the reply event. When the reply arrives, the handler unsubscribes
 * and builds five result rows: the player and four computer fish. It then shows the game-over view
 * with them, registers the claim button and marks the step started. A claim click or Skip calls
 * OnEnd, which hides the view, unregisters the claim callback, marks the step complete and reports
 * completion.
 */
using EatMe.Scripts.Util;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Util;
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;

namespace EatMe.Tutorial {
    public class TutorialRewardController : TutorialBaseController {
        public enum Step {
            NONE,
            WAITING_PACKET,
            STARTED,
            COMPLETED
        }
        private List<PlayerResultStats> playerResultStats;

        private TutorialRewardController.Step currentStep;

        public override TutorialState state {
            get {
                return TutorialState.REWARD;
            }
        }

        public override bool isCompleted {
            get {
                return currentStep == Step.COMPLETED;
            }
        }

        /// <summary>
        /// Row 0 is the player, with its name, kill count and id. Rows 1 to 4 are computer fish,
        /// with names from FAKE_GAME_FISH_NAMES, the leaderboard's default kill counts, fish types
        /// (i−1) % 7 and owner id 0. Food comes from Random.Range with an exclusive upper bound.
        /// The player gets Range(100,100), which is 100, and row 2 gets 60 to 79. Each row's rank
        /// is i + 1.
        /// </summary>
        void InitPlayerStates() {
            playerResultStats = new List<PlayerResultStats> ();

            for (int i = 0; i < 5; i++) {
                bool isComputer = i > 0;

                string name = isComputer ? TutorialFakeGameController.FAKE_GAME_FISH_NAMES[i - 1] : TutorialWorldService.PlayerName;

                DeathMatchEndEntry match = new DeathMatchEndEntry() {
                    deaths = 0,
                    foodCount = UnityEngine.Random.Range(100 - (i * 20), 100 - (i * 10)),
                    killStreak = (sbyte)(isComputer ? MonoSingleton<TutorialGameUI>.Instance.leaderboard.DefaultKillCounts[i - 1] : MonoSingleton<TutorialWorldService>.Instance.KillCount),
                    points = (short)(isComputer ? MonoSingleton<TutorialGameUI>.Instance.leaderboard.DefaultKillCounts[i - 1] : MonoSingleton<TutorialWorldService>.Instance.KillCount),
                    trophiesGain = 0,
                    trophies = 0,
                    fishType = (sbyte)((isComputer) ? ((i - 1) % 7) : 0),
                    displayName = name,
                    ownerId = isComputer ? 0 : MonoSingleton<TutorialWorldService>.Instance.PlayerId
                };

                TutorialPlayerResultStats playerResult = new TutorialPlayerResultStats(i + 1, match);
                playerResultStats.Add(playerResult);
            }
        }

        public override void OnStart() {
            ChangeStep(Step.WAITING_PACKET);

            Singleton<TutorialStateService>.Instance.OnReceiveTutorialRewardEvent += OnReceiveTutorialReward;
            Singleton<TutorialStateService>.Instance.RequestTutorialReward();
        }

        void OnReceiveTutorialReward(SM_TUTORIAL_REWARD reward) {
            // The handler unsubscribes on its first call, so a later reward reply does not rebuild
            // the view.
            Singleton<TutorialStateService>.Instance.OnReceiveTutorialRewardEvent -= OnReceiveTutorialReward;
            InitPlayerStates();
            MonoSingleton<TutorialUI>.Instance.GenerateGameOverResult(playerResultStats);
            MonoSingleton<TutorialUI>.Instance.EnableGameOverView(true);
            MonoSingleton<TutorialUI>.Instance.RegisterCliamRewardClickedCallback(OnCliamRewardClicked);

            // A slot id of 0 or more shows the tutorial bowl reward. A negative slot id passes a
            // null rarity.
            if(reward.slotId >= 0) {
                MonoSingleton<TutorialUI>.Instance.UpdateGameOverViewRewardData(FishBowlRarity.TUTORIAL, 0);
            }
            else {
                MonoSingleton<TutorialUI>.Instance.UpdateGameOverViewRewardData((FishBowlRarity?)null, 0);
            }

            ChangeStep(Step.STARTED);
        }

        public override void OnUpdate() {
        }

        public override void Skip() {
            OnEnd();
        }

        public override void OnEnd() {
            MonoSingleton<TutorialUI>.Instance.EnableGameOverView(false);
            MonoSingleton<TutorialUI>.Instance.UnregisterCliamRewardClickedCallback(OnCliamRewardClicked);

            ChangeStep(Step.COMPLETED);
            OnCompleted();
        }

        void OnCliamRewardClicked() {
            OnEnd();
        }

        void ChangeStep(TutorialRewardController.Step step) {
            currentStep = step;
        }

    }
}
