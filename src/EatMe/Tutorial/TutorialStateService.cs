/*
 * Runs the one-time onboarding tutorial and tracks the later lobby tutorial milestones, keeping
 * progress in PlayerPrefs. LoadTutorial loads the world and UI prefabs through a coroutine when
 * they are not already held, and initialises every TutorialBaseController under the world object.
 * StartTutorial then waits for the loading screen to finish before activating the controller whose
 * state matches currentState. Each controller's completion event advances currentState by one,
 * saves it and starts the next controller until COMPLETED is reached. BackToLobby then sends the
 * player name, loads the game, restores the canvas mode and unloads the tutorial objects. Lobby
 * milestones are stored under a separate key, only move forward, and raise
 * OnLobbyTutorialUpdatedEvent on each advance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using EatMe.Config;
using EatMe.GameData;
using EatMe.Movement;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.UI.Loading;
using BranoVex;
using BranoVex.EventDispatcher;
using BranoVex.EventDispatcher.Unity.UnityEventListeners;
using BranoVex.Network;
using BranoVex.Util;
using Calleza.Packets;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Tutorial {

    public class TutorialStateService : Singleton<TutorialStateService> {

        /// <summary>
        /// Holds the integer value of the furthest TutorialState saved; OnInitialized clamps it to
        /// COMPLETED when reading it back.
        /// </summary>
        const string TUTORIAL_STATE_KEY = "TutorialStateNew";
        const string NAME_YOUR_FISH_KEY = "NameYourFish";
        const string PLAYER_NAME_KEY = "PlayerName";
        public const string LOBBY_TUTORIAL_STATE_KEY = "LobbyTutorialStateNew";

        /// <summary>
        /// 是否已經開始讀取Tutorial Controller 和 World Object
        /// </summary>
        public bool IsTutorialStarted;
        /// <summary>
        /// Set by BackToLobby only when the game has not finished loading yet, and cleared whenever
        /// a reward passes through OnReceiveTutorialReward.
        /// </summary>
        public bool IsWaitingForTutorialFishBowl;

        /// <summary>
        /// An ordered enum: any value below COMPLETED means the tutorial is still in progress, and
        /// NextState advances it by exactly one per finished controller.
        /// </summary>
        public TutorialState currentState;

        /// <summary>
        /// Filled from the instantiated world object in LoadTutorialTask; UpdateCurrentTutorial
        /// picks from it by matching state.
        /// </summary>
        protected List<TutorialBaseController> controllers;
        protected TutorialBaseController currentTutorial;
        protected GameObject tutorialObject;
        protected GameObject tutorialPanel;
        protected Canvas mainCanvas;
        protected ProCamera2D proCamera2d;
        protected Camera mainCamera;

        /// <summary>
        /// A non-null worldAsset tells LoadTutorial the prefabs are already loaded, so the
        /// coroutine is skipped; UnloadTutorial clears it to force a reload.
        /// </summary>
        GameObject worldAsset;
        GameObject uiAsset;

        public event Action OnLobbyTutorialUpdatedEvent;
        public event Action<SM_TUTORIAL_REWARD> OnReceiveTutorialRewardEvent;

        /// <summary>
        /// Reads the saved value rather than currentState, so it turns true only once COMPLETED has
        /// been written to PlayerPrefs.
        /// </summary>
        public bool IsTutorialCompleted => PlayerPrefs.GetInt(TUTORIAL_STATE_KEY, 0) == (int)TutorialState.COMPLETED;
        public bool IsPlayingTutorial => currentState < TutorialState.COMPLETED;

        public bool IsNameYourFishCompleted {
            // Counts as done if the whole tutorial is saved as complete, if any step past the
            // enum's zero value has been reached, or if the flag was set explicitly.
            get => IsTutorialCompleted || currentState > 0 || PlayerPrefs.GetInt(NAME_YOUR_FISH_KEY, 0) != 0;
            set {
                PlayerPrefs.SetInt(NAME_YOUR_FISH_KEY, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        public string TutorialPlayerName {
            get => PlayerPrefs.GetString(PLAYER_NAME_KEY);
            set {
                PlayerPrefs.SetString(PLAYER_NAME_KEY, value);
                PlayerPrefs.Save();
            }
        }

        public LobbyTutorialState currentLobbyTutorialState {
            get {
                return (LobbyTutorialState)PlayerPrefs.GetInt(LOBBY_TUTORIAL_STATE_KEY, 0);
            }
            // Stores the larger of the new and the saved value, so the state never moves backward:
            // with 5 saved, setting 3 keeps 5. ForceResetLobbyTutorial is the only way back,
            // because it deletes the key.
            private set {
                PlayerPrefs.SetInt(LOBBY_TUTORIAL_STATE_KEY, Mathf.Max((int)value, (int)currentLobbyTutorialState));
            }
        }

        public bool IsLobbyTutorialCompleted => currentLobbyTutorialState == LobbyTutorialState.COMPLETED || currentLobbyTutorialState >= LobbyTutorialState.TAP_FISH_COLLECTION;

        /// <summary>
        /// Needs tutorialObject to be instantiated, so it is only usable between LoadTutorialTask
        /// and UnloadTutorial.
        /// </summary>
        public UltimateJoystick GetTutorialJoystick () {
            return tutorialObject.GetComponentInChildren<UltimateJoystick>();
        }

        public Camera GetMainCamera () {
            return mainCamera;
        }

        public ProCamera2D GetProCamera2D () {
            return proCamera2d;
        }

        /// <summary>
        /// Restores saved progress with an upper bound, so a stored number beyond COMPLETED reads
        /// as COMPLETED; players who already finished get their reward handled straight away.
        /// </summary>
        protected override void OnInitialized () {
            Server.INSTANCE.RegisterPacketListeners(this);
            mainCanvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
            currentState = (TutorialState)Mathf.Min(PlayerPrefs.GetInt(TUTORIAL_STATE_KEY, 0), (int)TutorialState.COMPLETED);
            if (IsTutorialCompleted) {
                RequestTutorialReward();
            }
        }

        public void UnloadTutorial () {
            // Both instances are destroyed before the asset references are cleared, and clearing
            // worldAsset makes the next LoadTutorial go through the coroutine again.
            UnityEngine.Object.Destroy(tutorialObject);
            UnityEngine.Object.Destroy(tutorialPanel);
            Resources.UnloadUnusedAssets();
            tutorialObject = tutorialPanel = uiAsset = worldAsset = null;
        }

        public void LoadTutorial () {
            LoadingController.Instance.StartLoading();
            // Reuses the loaded objects when worldAsset is still held, so the loading screen is
            // closed immediately instead of by the coroutine.
            if (worldAsset == null) {
                MonoSingleton<BranoVex.Util.TaskManager.UnityTaskManager>.Instance.StartCoroutine(LoadTutorialTask());
            } else {
                StartTutorial();
                LoadingController.Instance.LoadCompleted();
            }
        }

        IEnumerator LoadTutorialTask () {
            // Waits one frame before the synchronous Resources.Load calls, after the loading
            // screen was started in LoadTutorial.
            yield return 0;

            worldAsset = Resources.Load<GameObject>("Views/Tutorial/Tutorial");
            uiAsset = Resources.Load<GameObject>("Views/Tutorial/TutorialPanel");

            tutorialObject = UnityEngine.Object.Instantiate(worldAsset);
            tutorialPanel = GameObjectUtil.InstantiatePrefabInChildren(mainCanvas.gameObject, uiAsset);

            // Unity draws siblings in order, so placing the panel first puts it behind the
            // canvas's other UI.
            tutorialPanel.transform.SetAsFirstSibling();

            proCamera2d = tutorialObject.GetComponentInChildren<ProCamera2D>();
            mainCamera = proCamera2d.GetComponent<Camera>();
            controllers = tutorialObject.GetComponentsInChildren<TutorialBaseController>().ToList();
            // Every controller is initialised before StartTutorial, so UpdateCurrentTutorial can
            // choose among ready controllers.
            controllers.ForEach(tutorial => tutorial.OnInit());

            StartTutorial();
            LoadingController.Instance.LoadCompleted();
        }

        /// <summary>
        /// Builds the reward locally with slotId 0 and hands it straight to the handler; no packet
        /// is sent here, and slotId 0 does not mark the fishbowl milestone.
        /// </summary>
        public void RequestTutorialReward () {
            SM_TUTORIAL_REWARD reward = new SM_TUTORIAL_REWARD();
            reward.slotId = 0;
            OnReceiveTutorialReward(reward);
        }

        public void OnReceiveTutorialReward (SM_TUTORIAL_REWARD reward) {
            IsWaitingForTutorialFishBowl = false;
            Debug.LogFormat("==== OnReceiveTutorialReward : {0} ==== ", reward.slotId);
            // Only a negative slotId marks the lobby fishbowl tutorial as finished, before
            // subscribers are notified.
            if (reward.slotId < 0) {
                FinishLobbyFishBowlTutorial();
            }
            if (OnReceiveTutorialRewardEvent != null) {
                OnReceiveTutorialRewardEvent(reward);
            }
        }

        [EventListener]
        void OnApplicationPaused (UnityApplicationPauseEvent pause) {
            Debug.LogFormat("OnApplicationPaused:{0}", pause.IsPaused);
            // Passes the pause or resume, with the state being played, to the analytics service.
            Singleton<TutorialAnalyticService>.Instance.PauseTutorial(pause.IsPaused, currentState);
        }

        public void StartTutorial () {
            // Overlay mode is used while the tutorial runs; BackToLobby switches the canvas back
            // to ScreenSpaceCamera.
            mainCanvas.renderMode = UnityEngine.RenderMode.ScreenSpaceOverlay;
            tutorialPanel.gameObject.SetActive(true);
            tutorialObject.SetActive(true);
            // The full start path runs once per session until BackToLobby resets
            // IsTutorialStarted; a repeated call only reapplies a saved player name.
            if (!IsTutorialStarted) {
                IsTutorialStarted = true;
                LoadingController.Instance.StartLoading();
                // Subscribing before LoadCompleted lets the loading-finished event reach
                // OnLoadingFinished.
                LoadingController.Instance.OnLoadingFinishedEvent += OnLoadingFinished;
                LoadingController.Instance.LoadCompleted();
                UpdateCurrentTutorial();
            } else if (!string.IsNullOrEmpty(TutorialPlayerName)) {
                OnSetPlayName(TutorialPlayerName);
            }
        }

        void OnLoadingFinished () {
            // Unsubscribing first means the handler runs once for each StartTutorial call.
            LoadingController.Instance.OnLoadingFinishedEvent -= OnLoadingFinished;
            StartCurrentTutorial();
        }

        void StartCurrentTutorial () {
            // Does nothing when no controller matches currentState or the matching one reports
            // completed. The skip button shows only for state values 1 to 4: state 0 hides it, 3
            // shows it, and 5 hides it.
            if (currentTutorial != null && currentTutorial.state < TutorialState.COMPLETED) {
                MonoSingleton<TutorialUI>.Instance.EnableSkipButton((int)currentState > 0 && (int)currentState < 5);
                currentTutorial.gameObject.SetActive(true);
                // This subscription is removed again in OnCurrentTutorialCompleted or
                // SkipTutorial.
                currentTutorial.OnCompletedEvent += OnCurrentTutorialCompleted;
                currentTutorial.OnStart();
                Singleton<TutorialAnalyticService>.Instance.StartTutorial(currentState);
            }
        }

        /// <summary>
        /// Clears the tutorial text, hides skip and reports COMPLETED to analytics before
        /// BackToLobby tears the tutorial down.
        /// </summary>
        void CompleteTutorial () {
            MonoSingleton<TutorialUI>.Instance.SetHeader(string.Empty);
            MonoSingleton<TutorialUI>.Instance.SetDescription(string.Empty);
            MonoSingleton<TutorialUI>.Instance.EnableSkipButton(false);
            Singleton<TutorialAnalyticService>.Instance.CompleteTutorial(TutorialState.COMPLETED);
            BackToLobby();
        }

        void OnCurrentTutorialCompleted () {
            // The finished controller is deactivated and unsubscribed before advancing, so a later
            // event from it cannot advance the state a second time.
            if (currentTutorial != null) {
                currentTutorial.gameObject.SetActive(false);
                currentTutorial.OnCompletedEvent -= OnCurrentTutorialCompleted;
            }
            // currentState has not advanced yet, so analytics records the step that just ended.
            Singleton<TutorialAnalyticService>.Instance.CompleteTutorial(currentState);
            NextTutorial();
        }

        void NextState () {
            // Moves to the next integer value; a value with no matching controller leaves
            // currentTutorial null, and StartCurrentTutorial then starts nothing.
            currentState = (TutorialState)((int)currentState + 1);
            UpdateCurrentTutorial();
        }

        void NextTutorial () {
            NextState();
            // Progress is written only while the saved state is not COMPLETED, so a replay started
            // by ResetTutorial leaves the saved completion untouched.
            if (!IsTutorialCompleted) {
                PlayerPrefs.SetInt(TUTORIAL_STATE_KEY, (int)currentState);
                PlayerPrefs.Save();
            }
            if (currentState == TutorialState.COMPLETED) {
                CompleteTutorial();
            } else {
                StartCurrentTutorial();
            }
        }

        void UpdateCurrentTutorial () {
            // When several controllers share a state, the first in hierarchy order wins; when none
            // match, the result is null.
            currentTutorial = controllers.FirstOrDefault(controller => controller.state == currentState);
        }

        public void SkipTutorial () {
            if (currentTutorial != null) {
                // Unsubscribing before Skip keeps any completion raised by the controller from
                // advancing the state machine; BackToLobby then marks everything complete.
                currentTutorial.OnCompletedEvent -= OnCurrentTutorialCompleted;
                currentTutorial.Skip();
                currentTutorial.gameObject.SetActive(false);
            }
            BackToLobby();
        }

        void OnReceivedTutorialRewardBySkip (SM_TUTORIAL_REWARD reward) {
            OnReceiveTutorialRewardEvent -= OnReceivedTutorialRewardBySkip;
            currentState = TutorialState.COMPLETED;
            CompleteTutorial();
        }

        void BackToLobby () {
            IsWaitingForTutorialFishBowl = !GameLoader.Instance.GameLoaded;
            // Sends the name kept in PlayerPrefs to the server before the game is loaded.
            Server.INSTANCE.SendPacket(
                new CM_SET_PLAYER_NAME() {
                    name = TutorialPlayerName
                }
            );
            GameLoader.Instance.LoadGame();

            // Resetting the flag makes the next StartTutorial run the full start path again.
            IsTutorialStarted = false;
            mainCanvas.renderMode = UnityEngine.RenderMode.ScreenSpaceCamera;
            UnloadTutorial();
            GameDataContainer.SelectedFish = Character.FishType.Piranha;
            // The lobby name is copied from TutorialWorldService.PlayerName, not from
            // TutorialPlayerName.
            GameDataContainer.PlayerData.Name = TutorialWorldService.PlayerName;

            // COMPLETED is saved unconditionally, so both skipping and finishing end up recorded
            // as completion.
            currentState = TutorialState.COMPLETED;
            PlayerPrefs.SetInt(TUTORIAL_STATE_KEY, (int)currentState);
            PlayerPrefs.Save();
        }

        public void ResetTutorial () {
            // Only the in-memory state is reset; the saved value stays COMPLETED, so the replay is
            // not persisted step by step.
            currentState = TutorialState.CHOOSE_CONTROL;
            Singleton<LobbyService>.Instance.OnRequestPlayTutorial();
        }

        public void OnSetPlayName (string name) {
            // Keeps the name in PlayerPrefs and also passes it to PlayerGameDataService.
            TutorialPlayerName = name;
            Singleton<PlayerGameDataService>.Instance.SetName(name);
        }

        public void FinishLobbyFishBowlTutorial () {
            SetLobbyTutorial(LobbyTutorialState.COMPLETED_FISHBOWL_TUTORIAL);
        }

        public void FinishFirstBattle () {
            SetLobbyTutorial(LobbyTutorialState.COMPLETED_FIRST_BATTLE);
        }

        public void FinishLobbyQuestIntroTutorial () {
            SetLobbyTutorial(LobbyTutorialState.COMPLETED_QUEST_INTRO_TUTORIAL);
        }

        public void ClickedCliamQuestRewardTutorial () {
            SetLobbyTutorial(LobbyTutorialState.TAP_QUEST_CLIAM_REWARD);
        }

        public void FinishLobbyQuestClaimTutorial () {
            SetLobbyTutorial(LobbyTutorialState.COMPLETED_QUEST_CLIAM_TUTORIAL);
        }

        public void FinishTapFishCollection () {
            SetLobbyTutorial(LobbyTutorialState.TAP_FISH_COLLECTION);
        }

        public void FinishDailyShopTooltip () {
            // Kept through ConfigService instead of the lobby state, so it does not take part in
            // the forward-only milestone order.
            MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.DAILY_SHOP_TOOLTIP, true);
        }

        public void FinishLobbyHatchTutorial () {
            SetLobbyTutorial(LobbyTutorialState.COMPLETED_HATCH_TUTORIAL);
        }

        public void FinishIntroBuySkinQuest () {
            SetLobbyTutorial(LobbyTutorialState.COMPLETED_INTRO_BUY_SKIN_QUEST);
        }

        public void FinishCustomizeSkinTutorial () {
            SetLobbyTutorial(LobbyTutorialState.COMPLETED_CUSTOMIZE_SKIN);
        }

        public void ForceResetLobbyTutorial () {
            Debug.LogWarningFormat("== ForceResetLobbyTutorial | Original State : {0}", currentLobbyTutorialState);
            // With the key deleted, currentLobbyTutorialState reads as 0 and listeners are told to
            // refresh.
            PlayerPrefs.DeleteKey(LOBBY_TUTORIAL_STATE_KEY);
            if (OnLobbyTutorialUpdatedEvent != null) {
                OnLobbyTutorialUpdatedEvent();
            }
        }

        void SetLobbyTutorial (LobbyTutorialState state) {
            // Only a strictly later state is stored and announced; an equal or earlier state is
            // ignored without raising the event.
            if (state > currentLobbyTutorialState) {
                currentLobbyTutorialState = state;
                if (OnLobbyTutorialUpdatedEvent != null) {
                    OnLobbyTutorialUpdatedEvent();
                }
            }
        }
    }
}
