/*
 * Runs the fish collection lobby page. It builds a fixed pool of fish set controllers, connects
 * view, service and per-set events to its handlers, and tracks which fish is selected. Showing the
 * page loads the selection from the service, and hiding it writes the local selection back.
 * Evolution icon clicks first center the item; a click on an item that is already centered opens
 * the info popup or an announcement. Early in the lobby tutorial, when the piranha's first
 * evolution needs hatching or speeding up, a tutorial chain starts after the centering tween and
 * steps through states until it hands off to the tutorial service.
 */
using UnityEngine;
using BranoVex.Util;
using EatMe.Character;
using EatMe.FishCollection;
using EatMe.UI.Announcements;
using EatMe.UI.Lobby_2_0;
using EatMe.Tutorial;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.UI;
using EatMe.FishBowl;
using Debug = BranoVex.Util.Debug;

public class FishCollectionController : SingletonController<FishCollectionController, IFishCollectionView>, ILobbyPageController {
    /// <summary>
    /// Sentinel for "no fish selected yet"; -1 fits in the sbyte selectedFishId.
    /// </summary>
    private const int HAS_NOT_BEEN_SET_BEFORE = -1;
    private const int MAX_ITEM_SHOWING_IN_SCROLLVIEW = 7;

    /// <summary>
    /// The pool is twice the visible count (7 * 2 = 14 controllers). The second half mirrors the
    /// first, offset by MAX_ITEM_SHOWING_IN_SCROLLVIEW.
    /// </summary>
    private static int MAX_FISH_SET_ITEM
    {
        get { return MAX_ITEM_SHOWING_IN_SCROLLVIEW * 2; }
    }

    private FishSetController[] fishSetControllerList;
    private FishSetInfoController fishSetInfoController;
    private sbyte selectedFishId = HAS_NOT_BEEN_SET_BEFORE;
	/// <summary>
	/// ERROR here means the state has not been read yet. ShowPage loads it from
	/// TutorialStateService on the first call.
	/// </summary>
	private LobbyTutorialState lobbyTutorialState = LobbyTutorialState.ERROR;
    private bool showLobbyTutorial;
    private bool isLobbyTutorialStarted;
    private LobbyTutorialActionController tutorial;

    private bool isShowingFishCollectionPage;

    /// <summary>
    /// Re-queried from the service on every access, so the piranha checks below always see current
    /// evolution data.
    /// </summary>
    SM_FISH_EVOLUTION_INFO PiranhaEvo1 => FishCollectionService.Instance.GetCollectedFish(0).GetEvolutionInfo(1);
	bool isPiranhaEvolutionHasToBeHatch => (PiranhaEvo1.fishState == FishEvolutionState.BREEDED) && PiranhaEvo1.HasCollectedAllItems(); 
	bool isPiranhaEvolutionHasToBeSpeedup => (PiranhaEvo1.fishState == FishEvolutionState.BREEDING); 
    bool hasEnoughShellToSpeedupPiranhaEvolution {
        get {
            return PiranhaEvo1.HasEnoughToSpeedupBreeding(out int _);
        } 
    } 
    public Transform ViewTransform 
    { 
        get { return View.ViewTransform; } 
    }

    public PageType pageType {
        get { return PageType.FISHES; }
    }

    public void ShowPage(bool flag) 
    { 
        if(FishCollectionService.Instance.SelectedFishSet != null)
        {
            if(flag)
            {
                // Re-sync from the service when nothing is selected yet or the page was hidden.
                // Repeated ShowPage(true) calls while the page is visible keep the local choice.
                if(selectedFishId == HAS_NOT_BEEN_SET_BEFORE || !isShowingFishCollectionPage)
                {
                    // If the service's fish cannot be selected, selectedFishId keeps its old
                    // value, which may still be -1, and the view is centered on that value.
                    AttemptToSetSelectedFishEvent(FishCollectionService.Instance.SelectedFishSet.FishId);
                    View.SetSelectedFish(selectedFishId);
                }
            }
            else if(selectedFishId != HAS_NOT_BEEN_SET_BEFORE)
            {
                // Hiding the page commits the locally chosen fish to the service.
                FishCollectionService.Instance.SelectFish(selectedFishId);
                View.SetGridActive(true);
            }
        }
        
        View.SetActive(flag);
        
        if (lobbyTutorialState == LobbyTutorialState.ERROR)
        {
            lobbyTutorialState = TutorialStateService.Instance.currentLobbyTutorialState;
        }

        // Recomputed on every call, so hiding the page clears it. The comparison uses enum order:
        // only states before TAP_YELLOW_TRY_COMBO_IN_GARAGE qualify.
        showLobbyTutorial = flag && 
			((int)lobbyTutorialState < (int)LobbyTutorialState.TAP_YELLOW_TRY_COMBO_IN_GARAGE) && 
            (isPiranhaEvolutionHasToBeHatch || isPiranhaEvolutionHasToBeSpeedup);

        // Assigned last so the check above sees whether the page was visible before this call.
        isShowingFishCollectionPage = flag;
    }

    public void SetParent(Transform parent) 
    { 
        View.SetParent(parent);
    }
    
    protected override void OnInitialized()
    {
        base.OnInitialized();
        
        // Sets are created before callbacks are registered, because RegisterNewCollectableFish
        // indexes fishSetControllerList.
        InitializeFishSets();
        RegisterCallbacks();
    }

    private void RegisterCallbacks()
    {
        this.fishSetInfoController = new FishSetInfoController(View.FishSetInfoView);
        fishSetInfoController.OnRequestClose += OnRequestCloseFishSetInfoPopup;

        View.OnUpdateSelectedFishEvent += OnUpdateSelectedFish;
        View.OnRequestBuySkinEvent += OnRequestBuySkin;
        View.OnRequestEquipSkinEvent += OnRequestEquipSkin;
        View.OnCenterItemMoveTweenCompletedEvent += OnCenterItemMoveTweenCompleted;
        View.OnEvloveFishIconClickedEvent += OnEvloveFishIconClicked;
        View.OnCollectEvloveFishClickedEvent += OnCollectEvloveFishClicked;
        View.OnBackClickedEvent += OnBackClicked;

        FishCollectionService.Instance.OnReceivedCollectableFish += RegisterNewCollectableFish;
        FishCollectionService.Instance.OnCollectedEvolutionCountUpdateEvent += OnCollectedEvolutionCountUpdate;

        // Hiding the grid for the popup and restoring it on close or hide depend on this initial
        // active state.
        View.SetGridActive(true);
    }

    private void OnRequestCloseFishSetInfoPopup()
    {
        View.SetGridActive(true);
        LobbyController.Instance.ChangePageFromOutside(PageType.FISHES);
    }

    private void RegisterNewCollectableFish(FishSet fishSet)
    {
        // Ids of 14 or more have no slot and are ignored here.
        if (fishSet.FishId < fishSetControllerList.Length)
        {
            FishSetController fishSetController = fishSetControllerList[fishSet.FishId];
            fishSetController.UpdateFishCardDataController(fishSet);
        }

        // Updates the mirror slot as well. For example, fish 3 updates slots 3 and 10, while fish
        // 8 updates only slot 8 because 15 is out of range.
        if (fishSet.FishId + MAX_ITEM_SHOWING_IN_SCROLLVIEW < fishSetControllerList.Length)
        {
            FishSetController fishVariationSetController = fishSetControllerList[fishSet.FishId + MAX_ITEM_SHOWING_IN_SCROLLVIEW];
            fishVariationSetController.UpdateFishCardDataController(fishSet);
        }
    }

    private void AttemptToSetSelectedFishEvent(int fishId)
    {
        // Does nothing when the fish is already selected or the service refuses it. Otherwise it
        // highlights every controller whose set has this id, which can be both mirrored slots.
        if (selectedFishId != fishId && FishCollectionService.Instance.GetCollectedFish(fishId).CanSelectFish())
        {
            this.selectedFishId = (sbyte)fishId;
            
            for(int i = 0, len = fishSetControllerList.Length; i < len; i++)
            {
                FishSetController fishSetController = fishSetControllerList[i];
                fishSetController.SetSelected(fishSetController.FishSet != null && fishSetController.FishSet.FishId == fishId);
            }
        }
    }

    private void InitializeFishSets()
    {
        fishSetControllerList = new FishSetController[MAX_FISH_SET_ITEM];

        // A byte counter is enough because the pool holds only 14 entries.
        for (byte i = 0; i < fishSetControllerList.Length; i++)
        {
            FishSetController fishSetController = fishSetControllerList[i] = new FishSetController();
            // Listeners are attached before Initialize, so events raised during initialization are
            // already handled.
            RegistereFishSetListeners(fishSetController);
            fishSetController.Initialize(View.FishSetParentTransform);
        }

        View.InitializeFishSetsScrollview();
    }

    private void RegistereFishSetListeners(FishSetController fishSetController)
    {
        fishSetController.OnRequestFishSetInfoPopupEvent += OnRequestFishSetInfoPopup;
        fishSetController.OnRequestCollectFishSetEvent += OnRequestCollectFishSet;
        fishSetController.OnRequestSelectFishSetEvent += OnRequestSelectFishSet;
        
        // The lambda captures this specific controller. It refreshes that controller's data from
        // the service and re-applies the selection highlight to it.
        fishSetController.OnRequestUpdateFishSetByIdEvent += (int fishId) => {
            fishSetController.UpdateFishCardDataController(FishCollectionService.Instance.GetCollectedFish(fishId));
            fishSetController.SetSelected(fishId == this.selectedFishId);
        };
    }

    private void ShowFishSetInfo(FishSet fishSet, sbyte evolutionIndex)
    {
        // The grid is hidden and the lobby switches to PageType.NONE while the popup is open.
        // OnRequestCloseFishSetInfoPopup reverses both steps.
        View.SetGridActive(false);
        fishSetInfoController.Show(fishSet, evolutionIndex);
        LobbyController.Instance.ChangePageFromOutside(PageType.NONE);
    }

    private void OnCollectedEvolutionCountUpdate(int collectedEvolutions ,int totalEvolutions)
    {
        View.UpdateTopBarEvolutionsCount(collectedEvolutions, totalEvolutions);
    }

    private void OnRequestEquipSkin(sbyte fishId, sbyte skinId)
    {
        FishCollectionService.Instance.SelectSkin(fishId, skinId);
    }

    private void OnRequestBuySkin(sbyte fishId, sbyte skinId)
    {
        FishCollectionService.Instance.SelectSkin(fishId, skinId);
    }

    private void OnEvloveFishIconClicked(sbyte fishId, sbyte evolution)
    {
        FishSet fishSet = FishCollectionService.Instance.GetCollectedFish(fishId);

        // Two-step interaction: the first click centers the item, and a click on the centered item
        // acts on the evolution.
        if(View.IsItemAlreadyCenter(fishId))
        {
            if(fishSet.GetEvolutionInfo(evolution).HasFoundAnyParts())
            {
                ShowFishSetInfo(fishSet, evolution);
            }
            else 
            {
                ServiceAnnouncements.Instance.ShowAnnouncement(AnnouncementType.EVOLUTION_NOT_OWNED);
            }
        }
        else
        {
            View.SetSelectedFish(fishId);
        }
    }

    private void OnCollectEvloveFishClicked(sbyte fishId, sbyte evolution)
    {
        OnEvloveFishIconClicked(fishId, evolution);
    }

    private void OnRequestCollectFishSet(int fishId)
    {
        OnCollectEvloveFishClicked((sbyte)fishId, 0/* collectable evolution is always 0*/);
    }

    private void OnRequestFishSetInfoPopup(int fishId)
    {
        OnEvloveFishIconClicked((sbyte)fishId, 0/*the first evolution of the index*/);
    }

    private void OnRequestSelectFishSet(int fishId)
    {
        // Same two-step pattern. Selecting an already centered set commits the choice and leaves
        // for the battle page.
        if(View.IsItemAlreadyCenter(fishId))
        {
            AttemptToSetSelectedFishEvent(fishId);
            OnBackClicked();
		} 
        else 
        {
            View.SetSelectedFish(fishId);
        }
    }

    private void OnUpdateSelectedFish(int fishId)
    {
        View.UpdateEvolutionPanelView(FishCollectionService.Instance.GetCollectedFish(fishId));
    }

    private void OnCenterItemMoveTweenCompleted()
    {
		// Starts at most once per controller lifetime, because isLobbyTutorialStarted is never
		// reset.
		if(showLobbyTutorial && !isLobbyTutorialStarted)
		{
            // Breeding in progress leads to the speedup branch. Otherwise the egg needs hatching,
            // which leads to the egg branch.
            lobbyTutorialState = isPiranhaEvolutionHasToBeSpeedup ? LobbyTutorialState.SHOW_PIRANHA_SPECIAL_START : LobbyTutorialState.SHOW_PIRANHA_SPECIAL_EGG;
            LobbyTutorial();
            isLobbyTutorialStarted = true;
		}
    }

    private void LobbyTutorial()
    {
        ShowLobbyTutorial(View.GetLobbyTutorialAction(lobbyTutorialState));
    }

    private void ShowLobbyTutorial(LobbyTutorialAction action)
    {
        Debug.LogFormat("FishCollectionController.ShowLobbyTutorial : {0}", action.tutorialState);

        // Created and subscribed once so OnActionDone is not attached twice; later steps reuse it
        // with a new action.
        if(tutorial == null)
        {
            tutorial = new LobbyTutorialActionController(action);
            tutorial.OnActionDoneEvent += OnActionDone;
        }

        tutorial.Show(action);
    }

    private void OnActionDone()
    {
        // ERROR acts as the stop value: if it survived the switch, no further step would run.
        LobbyTutorialState nextState = LobbyTutorialState.ERROR;

        switch(lobbyTutorialState)
        {
            case LobbyTutorialState.TAP_FISH_SET:
			case LobbyTutorialState.TAP_START_HATCH:
                nextState = LobbyTutorialState.SKIP_SPEEDUP_HATCH;
                break;
            case LobbyTutorialState.SKIP_SPEEDUP_HATCH:
            case LobbyTutorialState.COMPLETED_HATCH_TUTORIAL:
                nextState = LobbyTutorialState.COMPLETED_HATCH_TUTORIAL;
                break;
            default:
                // Advances to the next enum member by numeric value, so the tutorial order follows
                // the declaration order of LobbyTutorialState.
                nextState = lobbyTutorialState + 1;
                Debug.LogFormat("FishCollectionController Normal next state | {0} >> {1}", lobbyTutorialState, nextState);
                break;
        }

		Debug.LogFormat("FishCollectionController.OnActionDone | {0} >> {1}", lobbyTutorialState, nextState);

        lobbyTutorialState = nextState;
        if (nextState != LobbyTutorialState.ERROR)
        {
            // States before the garage combo step keep the chain going on this page. Reaching it
            // hands completion to the tutorial service.
            if (lobbyTutorialState < LobbyTutorialState.TAP_YELLOW_TRY_COMBO_IN_GARAGE)
            {
                LobbyTutorial();
            }
            else
            {
                TutorialStateService.Instance.FinishLobbyHatchTutorial();
            }
        }
    }

    private void OnBackClicked()
    {
        // Leaving goes to the battle page rather than to any previously shown page.
        LobbyController.Instance.ChangePageFromOutside(PageType.BATTLE);
    }
}
