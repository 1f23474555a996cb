/*
 * Runs the lobby battle page. It forwards view button clicks to its own events or to services, and
 * refreshes the view when mission, tutorial, fish collection, login, reward popup and game-over
 * notifications arrive. While the lobby tutorial is incomplete, a coroutine polls each fixed
 * update. It picks a tutorial action from the view for the current state and shows it as a
 * tooltip, callout or front action. Showing is deferred while loading, game over or the quest
 * complete popup is visible. Finishing an action advances the state by enum order, and each time
 * the page is shown a repeating task rechecks fish collection readiness.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using EatMe.Popup;
using BranoVex.Auth;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using BranoVex.Audio;
using EatMe.UI.Lobby_2_0;
using EatMe.Tutorial;
using EatMe.FishBowl;
using EatMe.FishCollection;

using EatMe.Mission;
using EatMe.Scripts;
using EatMe.Scripts.Util;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.GameOver;

using EatMe.UI;
using EatMe.Scripts.GameData;
using Debug = BranoVex.Util.Debug;
public class LobbyStartPlayPageController : LobbyPage, ILobbyPageController
{
    /// <summary>
    /// Both events start with an empty delegate, so the click handlers can invoke them without a
    /// null check even when nothing subscribes.
    /// </summary>
    public event Action OnPlayButtonClickedEvent = delegate { };
    public event Action OnFishButtonClickedEvent = delegate { };

    protected LobbyStartPlayPageView view;
    /// <summary>
    /// Changed only through SetLobbyTutorialState, which only moves it forward unless forced;
    /// LobbyTutorialUpdate reads it to choose the next action.
    /// </summary>
    protected LobbyTutorialState lobbyTutorialState; 

    /// <summary>
    /// Front actions and callouts each keep their own controller, created on first use and reused
    /// afterwards, so each subscribes to OnActionDoneEvent once.
    /// </summary>
    protected LobbyTutorialActionController frontActions;
    protected LobbyTutorialActionController calloutAction;

    /// <summary>
    /// The action now being shown; while it is non-null LobbyTutorialUpdate offers nothing new, so
    /// only one action runs at a time.
    /// </summary>
    protected LobbyTutorialAction tutorialAction;

    protected bool IsPageShowing;
    protected bool IsQuestInited;
    protected bool IsFishCollectionInited;
    /// <summary>
    /// Set when a fish bowl tap action finishes, so LobbyTutorialUpdate stops offering
    /// TAP_FISH_BOWL_SLOT again.
    /// </summary>
    protected bool IsTapFishBowlSlotAlready;
    /// <summary>
    /// Set when the quest intro action finishes, so OnQuestStatesUpdated no longer pushes the state
    /// toward TAP_QUEST_TO_LEARN.
    /// </summary>
    protected bool IsTapQuestAlready;

    protected bool IsReadyForLobbyTutorial { 
        get {
            // The quest flag is set in OnQuestStatesUpdated and the fish flag in
            // OnUpgradableFishesUpdated, so no tutorial is offered until both have fired at least
            // once.
            return IsQuestInited && IsFishCollectionInited && FishBowlService.Instance.IsAllFishBowlSlotsInited;
        }
    }

    protected FishSet selectedFishSet;
    bool isEvoNotified;
    bool isBreeding;
    bool anyFishReadyToHatch;
    bool anyFishReadyToCollect;

    /// <summary>
    /// Handle to the repeating fish collection check; ShowPage cancels it before scheduling a new
    /// one, so repeated shows keep a single check.
    /// </summary>
    Task checkUpdate;

    public Transform ViewTransform
    {
        get
        {
            return transform;
        }
    }
    /// <summary>
    /// Fixed to BATTLE for this controller.
    /// </summary>
    public PageType pageType
    {
        get
        {
            return PageType.BATTLE;
        }
    }


    protected override void Awake()
    {
        base.Awake();
        view = GetComponent<LobbyStartPlayPageView>();
        view.OnPlayButtonClickedEvent += OnPlayButtonClicked;
        view.OnClickedConnectToFb += LoginService.Instance.ConnectToFacebook;
        view.OnFishButtonClickedEvent += OnFishButtonClicked;
        view.OnDailyTaskClickedEvent += OnDailyTaskButtonClicked;
        view.OnQuestClickedEvent += OnQuestButtonClicked;
        view.OnGetFreeShellEvent += OnGetFreeShellsClicked;

        MissionService.Instance.OnQuestStatesUpdated += OnQuestStatesUpdated;
        MissionService.Instance.OnDailyTaskUpdated += OnDailyTaskUpdated;
        TutorialStateService.Instance.OnLobbyTutorialUpdatedEvent += OnLobbyTutorialUpdated;
        FishCollectionService.Instance.OnUpgradableFishesUpdated += OnUpgradableFishesUpdated;
        MonoSingleton<LoginService>.Instance.OnFacebookConnectUpdate += OnFacebookConnectUpdate;
        PopupController<FishBowlRewardPopupController>.Instance.OnFishBowlRewardPopupCloseEvent += OnFishCollectionUpdated;
        GameOverController.Instance.OnShowGameOverEvent += OnShowGameOverView;

        // The tutorial state is synced once by force before the polling coroutine starts, so the
        // first poll reads the service's state and not the field default.
        if (!TutorialStateService.Instance.IsLobbyTutorialCompleted)
        {
            OnLobbyTutorialUpdated();
            StartCoroutine(TutorialLoop());
        }
        else
        {
            Debug.Log("IsLobbyTutorialCompleted = true");
        }

        // Puts the view into its default progress display until a fish collection check finds
        // something ready.
        OnReadyToProgress();
    }

    IEnumerator TutorialLoop()
    {
        // Polls once per fixed update and ends by itself once the service reports the lobby
        // tutorial completed.
        while(!TutorialStateService.Instance.IsLobbyTutorialCompleted)
        {
            LobbyTutorialUpdate();
            yield return new WaitForFixedUpdate();
        }
        
        Debug.Log("IsLobbyTutorialCompleted = true | End of LobbyTutorialUpdate");
    }
    void OnLobbyTutorialUpdated()
    {
        // The forced set may move the state backward to match the service; the checks below can
        // then only raise it.
        SetLobbyTutorialState(TutorialStateService.Instance.currentLobbyTutorialState, true);

        var welcomeQuest = MissionService.Instance.GetTutorialQuest(TutorialQuestType.PROVING_GROUNDS_I, ignoreHasClaimed:true);
        // The quest is fetched even if claimed: a claimed quest finishes the claim tutorial, and a
        // completed but unclaimed one jumps to TAP_QUEST_TO_COLLECT, each applied only if it ranks
        // higher than the current state.
        if (welcomeQuest != null)
        {
            if (welcomeQuest.HasClaimed)
            {
                TutorialStateService.Instance.FinishLobbyQuestClaimTutorial();
                SetLobbyTutorialState(LobbyTutorialState.COMPLETED_QUEST_CLIAM_TUTORIAL);
            }
            else if (welcomeQuest.Completed)
            {
                TutorialStateService.Instance.FinishLobbyQuestIntroTutorial();
                SetLobbyTutorialState(LobbyTutorialState.TAP_QUEST_TO_COLLECT);
            }
        }

        // Any finished game means the first battle tutorial is over, whatever state the service
        // reported.
        if (GameDataContainer.PlayerData.PlayerStats.gamesPlayed > 0)
        {
            TutorialStateService.Instance.FinishFirstBattle();
            SetLobbyTutorialState(LobbyTutorialState.COMPLETED_FIRST_BATTLE);
        }
    }

    void LobbyTutorialUpdate()
    {
        // Each condition must hold on the same poll; if any fails, nothing is chosen and the next
        // fixed update tries again.
        if(IsPageShowing 
            && LobbyController.Instance.IsLobbyShowing
            && IsReadyForLobbyTutorial
            && !PopupManager.Instance.HasAnyPopupShowing
            && tutorialAction == null)
        {
            switch (lobbyTutorialState)
            {
                case LobbyTutorialState.COMPLETED_FISHBOWL_TUTORIAL:
                    tutorialAction = view.GetLobbyTutorialAction(LobbyTutorialState.LOBBY_WELCOME);
                    break;

                case LobbyTutorialState.LOBBY_WELCOME:
                case LobbyTutorialState.TAP_FISH_BOWL_SLOT:
                    // Until a tutorial fish bowl exists, the welcome action repeats; once one
                    // exists, the slot tap is offered a single time, after which this case picks
                    // nothing.
                    if (!FishBowlService.Instance.HasTutorialFishBowl)
                    {
                        tutorialAction = view.GetLobbyTutorialAction(LobbyTutorialState.LOBBY_WELCOME);
                    }
                    else if (!IsTapFishBowlSlotAlready)
                    {
                        tutorialAction = view.GetLobbyTutorialAction(LobbyTutorialState.TAP_FISH_BOWL_SLOT);
                    }
                    break;

                case LobbyTutorialState.COMPLETED_FIRST_BATTLE:
                case LobbyTutorialState.TAP_QUEST_TO_LEARN:
                    tutorialAction = view.GetLobbyTutorialAction(LobbyTutorialState.TAP_QUEST_TO_LEARN);
                    break;

                case LobbyTutorialState.START_BATTLE:
                case LobbyTutorialState.TAP_QUEST_TO_COLLECT:
                case LobbyTutorialState.ONE_MORE_GAME:
                case LobbyTutorialState.HAPPY_HUNTING:
                    // These states map directly to the action of the same state.
                    tutorialAction = view.GetLobbyTutorialAction(lobbyTutorialState);
                    break;

                case LobbyTutorialState.COMPLETED_QUEST_CLIAM_TUTORIAL:
                case LobbyTutorialState.TAP_FISH_COLLECTION:
                    // Looks at evolution 1 of the collected fish at index 0. If it is already
                    // unlocked, the hatch tutorial is finished with no action shown. Otherwise the
                    // tap is offered only when all items are collected, else the next poll
                    // retries.
                    var fishSet = FishCollectionService.Instance.GetCollectedFish(0);
                    var evoInfo = fishSet.GetEvolutionInfo(1);

                    if (evoInfo.fishState == FishEvolutionState.UNLOCKED)
                    {
                        TutorialStateService.Instance.FinishLobbyHatchTutorial();
                    }
                    else
                    {
                        if (evoInfo.HasCollectedAllItems())
                        {
                            tutorialAction = view.GetLobbyTutorialAction(LobbyTutorialState.TAP_FISH_COLLECTION);
                        }
                    }
                    break;
            }

            if(tutorialAction != null)
            {
                ShowLobbyTutorial();
            }
        }
    }

    void ShowLobbyTutorial()
    {
        // The callback is declared as null first so each lambda can refer to itself and
        // unsubscribe after running once.
        Action callback = null;
        if (LoadingController.Instance.isLoading)
        {
            callback = () => {
                LoadingController.Instance.OnLoadingFinishedEvent -= callback;
                // The retry re-runs every check, so several blockers, such as loading followed by
                // game over, are waited out one after another.
                ShowLobbyTutorial();
            };
            LoadingController.Instance.OnLoadingFinishedEvent += callback;
        }
        else if(GameOverController.Instance.IsShowing)
        {
            callback = () => {
                GameOverController.Instance.OnClosedGameOverEvent -= callback;
                ShowLobbyTutorial();
            };
            
            GameOverController.Instance.OnClosedGameOverEvent += callback;
        }
        else if (PopupController<QuestCompletePopupController>.Instance.isVisible)
        {
            callback = () => {
                PopupController<QuestCompletePopupController>.Instance.OnQuestCompletePopupClosed -= callback;
                ShowLobbyTutorial();
            };
            PopupController<QuestCompletePopupController>.Instance.OnQuestCompletePopupClosed += callback;
        }
        else if (tutorialAction != null)
        {
            // Tooltips go through TooltipService, callouts and all other types through the
            // matching reused controller.
            if (tutorialAction.actionType == LobbyTutorialActionType.TOOLTIP)
            {
                ShowTooltip();
            }
            else if(tutorialAction.actionType == LobbyTutorialActionType.CALLOUT)
            {
                calloutAction = ShowLobbyTutorial(calloutAction);
            }
            else
            {
                frontActions = ShowLobbyTutorial(frontActions);
            }
        }
    }

    LobbyTutorialActionController ShowLobbyTutorial(LobbyTutorialActionController tutorial)
    {
        // The controller is built from the first action it shows, and later actions are passed to
        // Show.
        if (tutorial == null)
        {
            tutorial = new LobbyTutorialActionController(tutorialAction);
            tutorial.OnActionDoneEvent += OnTutorialActionDone;
        }
        // Moves the state up to the action's own state before showing, so polling and quest
        // updates will not pick an earlier action meanwhile.
        SetLobbyTutorialState(tutorialAction.tutorialState);
        tutorial.Show(tutorialAction, GameDataContainer.PlayerData.Name);

        return tutorial;
    }

    void ShowTooltip()
    {
        Action callback = null;
        // A one-shot handler that removes itself before reporting completion, so a later tooltip's
        // done event does not finish this action twice.
        callback = () => {
            TooltipService.Instance.OnActionDoneEvent -= callback;
            OnTutorialActionDone();
        };

        TooltipService.Instance.OnActionDoneEvent += callback;

        TooltipService.Instance.ShowTooltip(tutorialAction, null);
    }

    void OnTutorialActionDone()
    {
        if (tutorialAction != null)
        {
            // Per-state side effects run first; every SetLobbyTutorialState call here only applies
            // if it ranks above the current state.
            switch (tutorialAction.tutorialState)
            {
                case LobbyTutorialState.TAP_FISH_BOWL_SLOT:
                case LobbyTutorialState.TAP_FORCE_OPEN:
                case LobbyTutorialState.TAP_OPEN:
                    IsTapFishBowlSlotAlready = true;
                    SetLobbyTutorialState(LobbyTutorialState.LOBBY_WELCOME);
                    break;
                case LobbyTutorialState.TAP_QUEST_TO_LEARN:
                    IsTapQuestAlready = true;
                    SetLobbyTutorialState(LobbyTutorialState.COMPLETED_QUEST_INTRO_TUTORIAL);
                    break;
                case LobbyTutorialState.TAP_FISH_COLLECTION:
                    TutorialStateService.Instance.FinishTapFishCollection();
                    break;
                case LobbyTutorialState.START_BATTLE:
                    TutorialStateService.Instance.FinishFirstBattle();
                    // The first battle step also hides the lobby, and the state moves at least to
                    // COMPLETED_FIRST_BATTLE.
                    LobbyController.Instance.ShowLobby(false);
                    SetLobbyTutorialState(LobbyTutorialState.COMPLETED_FIRST_BATTLE);
                    break;
            }

            // Moves to the next enum value after the finished action's state, which relies on the
            // enum being declared in tutorial order. Clearing tutorialAction afterwards lets the
            // next poll choose the following action.
            SetLobbyTutorialState(tutorialAction.tutorialState + 1);
            tutorialAction = null;
        }
        else
        {
            Debug.LogError("OnTutorialActionDone but tutorialAction is NULL for some reason");
        }
    }

    void OnGetFreeShellsClicked()
    {
        // The popup is opened through PopupManager first and only then told to show.
        MonoSingleton<PopupManager>.Instance.Open<GetFreeShellPopupController>();
        GetFreeShellPopupController.Instance.Show();
    }
    void OnFishButtonClicked()
    {
        OnFishButtonClickedEvent();
    }
    void OnPlayButtonClicked()
    {
        OnPlayButtonClickedEvent();
    }
    void SetLobbyTutorialState(LobbyTutorialState state, bool forceUpdate = false)
    {
        // Compares the enum's underlying values, so the state only moves forward unless
        // forceUpdate is passed. For example, if the current state is TAP_QUEST_TO_COLLECT,
        // setting an earlier state is ignored.
        if (state > lobbyTutorialState || forceUpdate)
        {
            Debug.LogFormat("SetLobbyTutorialState | {0} >> {1} , ForceUpdate:{2}", lobbyTutorialState, state, forceUpdate);
            lobbyTutorialState = state;
        }
    }
    void OnUpgradableFishesUpdated(int count)
    {
        // The count argument is unused; the same fish 0, evolution 1 check as the polling loop
        // decides between COMPLETED_HATCH_TUTORIAL and TAP_FISH_COLLECTION.
        var fishSet = FishCollectionService.Instance.GetCollectedFish(0);
        var evoInfo = fishSet.GetEvolutionInfo(1);

        if (evoInfo.fishState == FishEvolutionState.UNLOCKED)
        {
            TutorialStateService.Instance.FinishLobbyHatchTutorial();
            SetLobbyTutorialState(LobbyTutorialState.COMPLETED_HATCH_TUTORIAL);
        }
        else
        {
            if (evoInfo.HasCollectedAllItems())
            {
                SetLobbyTutorialState(LobbyTutorialState.TAP_FISH_COLLECTION);
            }
        }

        // Marks the fish collection as loaded, which is one of the conditions for
        // IsReadyForLobbyTutorial.
        IsFishCollectionInited = true;
    }

    void OnFishCollectionUpdated()
    {
        // Each flag enumerates all fish sets again. Ready-to-collect and ready-to-hatch can both
        // notify in one call, and the progress view is shown only when neither is true.
        anyFishReadyToHatch = FishCollectionService.Instance.GetAllFishSets().Any(x => x.IsNextEvoReadyToHatch == true);
        anyFishReadyToCollect = FishCollectionService.Instance.GetAllFishSets().Any(x => x.IsNextEvoReadyToCollect == true);
        isBreeding = FishCollectionService.Instance.GetAllFishSets().Any(x => x.IsNextEvoIsHatching);

        if (anyFishReadyToCollect)
        {
            OnReadyToCollectEvo();
        }
        if (anyFishReadyToHatch)
        {
            OnReadyToUnlockEvo();
        }
        if (!anyFishReadyToCollect && !anyFishReadyToHatch)
        {
            OnReadyToProgress();
        }
    }
    void OnReadyToUnlockEvo()
    {
        // Marks that a notification was shown, which makes CheckForFishCollectionUpdate return
        // false.
        isEvoNotified = true;
        view.OnReadyToUnlockEvo();
    }
    void OnReadyToCollectEvo()
    {
        isEvoNotified = true;
        view.OnReadyToCollect();
    }
    void OnReadyToProgress()
    {
        view.OnReadyToProgress();
    }
    void OnFacebookConnectUpdate(bool isFBConnected)
    {
        // The button is passed true if the player is connected now or has already received the
        // connect bonus.
        view.UpdateFacebookButton(isFBConnected || GameDataContainer.PlayerData.ReceivedFbConnectBonus);
    }

    private void OnDailyTaskUpdated()
    {
        view.UpdateTaskButton(MissionService.Instance.IsAllTaskCompleted);
    }

    void OnQuestStatesUpdated()
    {
        // The quest button gets three flags: no quests at all, any new quests, and any quests
        // waiting to be claimed.
        view.UpdateQuestButton(MissionService.Instance.GetQuestsCount() == 0, MissionService.Instance.HasNewQuests(), MissionService.Instance.HasQuestsToClaim());

        var activeQuest = MissionService.Instance.GetTutorialQuest(TutorialQuestType.PROVING_GROUNDS_I, ignoreHasClaimed:false);
        if (activeQuest != null)
        {
            if (activeQuest.Completed)
            {
                SetLobbyTutorialState(LobbyTutorialState.TAP_QUEST_TO_COLLECT);
            }
            else if (activeQuest.Progress == 0 && !IsTapQuestAlready)
            {
                SetLobbyTutorialState(LobbyTutorialState.TAP_QUEST_TO_LEARN);
            }
            // With the tutorial quest present, the practice marker stays on until it completes and
            // shows its progress. Without it, the marker is on only while zero games have been
            // played, and the progress is passed as -1.
            view.UpdatePlayButtonPatice(!activeQuest.Completed, activeQuest.Progress, activeQuest.MaxProgress);
        }
        else
        {
            view.UpdatePlayButtonPatice(GameDataContainer.PlayerData.PlayerStats.gamesPlayed == 0, -1, -1);
        }

        IsQuestInited = true;
    }
    void OnDailyTaskButtonClicked()
    {
        MissionService.Instance.ShowDailyTaskPopup();
    }
    void OnQuestButtonClicked()
    {
        MissionService.Instance.ShowQuestPopup();
    }

    void OnFishSetUpdated()
    {
        ChangeFish(selectedFishSet);
    }
    private void OnShowGameOverView()
    {
        // Only a showing front action is reset and cleared, so the polling loop can offer it again
        // after game over; callouts and tooltips are left as they are.
        if (frontActions != null && frontActions.IsShowing)
        {
            frontActions.Reset();
            tutorialAction = null;
        }
    }
    public override void ShowPage(bool flag)
    {
        base.ShowPage(flag);
        IsPageShowing = flag;
        view.ShowPage(flag);
        if (flag)
        {
            // Showing the page queues the quest popup and restarts the readiness check, clearing
            // isEvoNotified so a fresh notification can be counted.
            PopupController<QuestPopupController>.Instance.QueueShow();

            if (checkUpdate != null)
                checkUpdate.Cancel();

            isEvoNotified = false;
            // Schedules CheckForFishCollectionUpdate with an interval argument of 1000; the handle
            // lets the next show cancel it.
            checkUpdate = UnityTaskManager.Instance.AddRepetableTask(CheckForFishCollectionUpdate, 1000L);
        }
    }
    public void ChangeFish(FishSet fishSet)
    {
        // The OnUpdated subscription moves from the old set to the new one, so only the selected
        // set refreshes the view; fishSet must be non-null.
        if(selectedFishSet != null)
        {
            selectedFishSet.OnUpdated -= OnFishSetUpdated;
        }
        selectedFishSet = fishSet;
        selectedFishSet.OnUpdated += OnFishSetUpdated;

        view.SetFish(fishSet);
    }
    public void ChangeFishSkin(sbyte FishId, sbyte skinId)
    {
        view.SetFishSkin(FishId, skinId);
    }


    public void SetDoubleCoinDayState(bool isOn)
    {
        view.SetDoubleCoinDayState(isOn);
    }
    public void UpdateUnlockStatusForButton(int gamePlayed)
    {
        view.UpdateUnlockStatusForButton(gamePlayed);
    }
    bool CheckForFishCollectionUpdate()
    {
        OnFishCollectionUpdated();
        // Refreshes the view on every run and returns true only while the page is showing, no
        // evolution notification has been made yet and some fish is hatching.
        return IsPageShowing && !isEvoNotified && isBreeding;
    }
}
