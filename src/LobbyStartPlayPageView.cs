/*
 * Runs the lobby's start-play page. It turns its button clicks into outward events for other code
 * to handle, and at Awake it builds one fish bowl slot view and controller per placeholder. It
 * also shows the chosen fish's icon, level and experience fill. The first time loading finishes
 * while the game is in the lobby, it queues the fish's eating sound and animation on the task
 * manager with a delay of 500. Tutorial queries are routed to a slot controller or the quest
 * button, or answered with an action pointing at this page's own buttons or transform.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Util;
using EatMe.Character;
using EatMe.FishBowl;
using EatMe.GameData;
using EatMe.Scripts.Util;
using EatMe.Scripts.GameData;
using EatMe.Mission;
using EatMe.UI;
using BranoVex.Audio;
using TMPro;
using EatMe.Lobby;
using EatMe.GameState;
using Calleza.Enums;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using BranoVex.Util.TaskManager;
using SmartLocalization;

public class LobbyStartPlayPageView : MonoBehaviour, IGetLobbyTutorialAction
{
	public FishBowlSlotView FishBowlSlotViewPrefab;
	public FishIcon fishIcon;
	public GameObject ProgressBarGroup;
	public GameObject UnlockReadyGroup;
	public GameObject CollectReadyGroup;
	public Image fishExpFillAmount;
	public TextMeshProUGUI fishLevelText;
	public GameObject[] FishBowlSlotViewPlaceholders;
	public FacebookButtonView FacebookButton;
	public Button fishParentButton;
	public Button playButton;
	public TaskButtonView TaskButton;
	public ShellButtonView FreeShellButton;
	public QuestButtonView QuestButton;
	public GameObject NormalPlayButton;
	public GameObject DoubleCoinDayPlayButton;
	public BubbleMsgViewData playBubbleData;
	public BubbleMsgViewData fishBubbleData;
	public Image fishCollectionUpdateCount;
	public TextMeshProUGUI fishCollectionCountText;
	public event Action OnPlayButtonClickedEvent;
	public event Action OnClickedConnectToFb;
	public event Action OnFishButtonClickedEvent;
	public event Action OnDailyTaskClickedEvent;
    public event Action OnQuestClickedEvent;
    public event Action OnGetFreeShellEvent;


    public GameObject playPratice;
    public GameObject praticeCountObject;
    public Text praticeText;
    public TextMeshProUGUI praticeCount;

    /// <summary>
    /// Parallel to fishBlowSlotViews: entry i drives view i, which sits in placeholder i.
    /// </summary>
    protected FishBowlSlotController[] fishBlowSlotControllers;
	protected FishBowlSlotView[] fishBlowSlotViews;
    private DateTime endDay;
    private FishType fishType;
    /// <summary>
    /// Makes the eat sound play at most once for this page, even though the loading-finished event
    /// can fire again.
    /// </summary>
    private bool isFishSoundPlayed = false;

    private void Awake()
	{
		playButton.onClick.AddListener(OnPlayButtonClicked);
		fishParentButton.onClick.AddListener(OnFishClicked);
		TaskButton.OnTaskButtonClickedEvent += OnTaskButtonClicked;
		FreeShellButton.OnShellButtonClickedEvent += OnFreeShellClicked;
		QuestButton.OnQuestButtonClickedEvent += OnQuestButtonClicked;

		// Both arrays are sized to the placeholder count, so the slot index handed to
		// FishBowlService is the placeholder's position.
		fishBlowSlotViews = new FishBowlSlotView[FishBowlSlotViewPlaceholders.Count()];
		fishBlowSlotControllers = new FishBowlSlotController[FishBowlSlotViewPlaceholders.Count()];

		for (int i = 0; i < FishBowlSlotViewPlaceholders.Count(); ++i)
		{
			// The slot prefab is created as a child of its placeholder, which sets where it
			// appears in the layout.
			fishBlowSlotViews[i] = GameObjectUtil.InstantiatePrefabInChildren(FishBowlSlotViewPlaceholders[i], FishBowlSlotViewPrefab);

			fishBlowSlotControllers[i] = Singleton<FishBowlService>.Instance.CreateFishBowlSlotController(i, fishBlowSlotViews[i]);
		}

		FacebookButton.OnFacebookButtonClickedEvent += OnClickFbChest;
        

        BranoVex.Util.Debug.LogWarning("== TODO Localization of praticeText");
        fishCollectionUpdateCount.gameObject.SetActive(false);
        SetupEndDayDateTime();
    }


    /// <summary>
    /// Builds 23:59:59 of the local current day; it runs only from Awake, so the value stays on
    /// that day while this object lives.
    /// </summary>
    private void SetupEndDayDateTime()
    {
        endDay = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
    }

    private void Start()
    {
        // Subscribed in Start rather than Awake; LoadingController is reached through its
        // singleton here.
        Singleton<LoadingController>.Instance.OnLoadingFinishedEvent += PlayFishSound;
    }

    private void PlayFishSound()
    {
        // The flag is set only inside this branch, so a loading finish outside LOBBY leaves the
        // sound pending for a later finish.
        if(!isFishSoundPlayed && Singleton<GameStateService>.Instance.CurrentState == GameState.LOBBY)
        {
            MonoSingleton<UnityTaskManager>.Instance.AddTask(PlayAnimationWithDelay, 500);
            isFishSoundPlayed = true;
        }
    }

    private void PlayAnimationWithDelay()
    {
        // Uses the fishType stored by SetFish; before any SetFish call it is the enum's default
        // value.
        MonoSingleton<AudioService>.Instance.PlaySoundFxForEating(FoodType.Fish, fishType);
        fishIcon.PlayEatAnimation();
    }

    /// <summary>
    /// Each click handler checks the event for null because an event with no subscribers is null
    /// and invoking it would throw.
    /// </summary>
    private void OnFishClicked()
    {
        if (OnFishButtonClickedEvent != null)
        {
            OnFishButtonClickedEvent();
        }
    }

    private void OnClickFbChest()
    {
        if (OnClickedConnectToFb != null)
        {
            OnClickedConnectToFb();
        }
    }

    private void OnFreeShellClicked()
    {
        if(OnGetFreeShellEvent != null)
        {
            OnGetFreeShellEvent();
        }
    }

    private void OnPlayButtonClicked()
	{
		if (OnPlayButtonClickedEvent != null)
		{
			OnPlayButtonClickedEvent();
		}
	}

	private void OnTaskButtonClicked()
	{
		if(OnDailyTaskClickedEvent != null)
		{
			OnDailyTaskClickedEvent();
		}
	}

    private void OnQuestButtonClicked()
    {
        if (OnQuestClickedEvent != null)
        {
            OnQuestClickedEvent();
        }
    }

	public void SetFish(EatMe.FishCollection.FishSet fishSet)
	{
		fishIcon.SetFish(fishSet.FishType, 0, fishSet.ActiveSkinId);
        fishType = fishSet.FishType;
        // Both operands are cast to float to avoid integer division: Exp 30 with a cost of 120
        // gives a fill of 0.25.
        fishExpFillAmount.fillAmount = (float)fishSet.Exp / (float)fishSet.ExpToNextLevelCost;
		fishLevelText.text = fishSet.Level.ToString();
	}

	public void ShowPage(bool flag)
	{
		BranoVex.Util.Debug.LogFormat("Show StartPlay Page : {0}", flag);

		// Fly animations and the quest button refresh run only when showing; NormalPlayButton
		// follows the flag in both cases.
		if(flag)
		{
			foreach(FishBowlSlotView slotView in fishBlowSlotViews)
			{
				slotView.PlayFlyAnimation();
			}

			QuestButton.UpdateButtonEnable(GameDataContainer.PlayerData.PlayerStats.gamesPlayed);
		}

        NormalPlayButton.SetActive(flag);
	}

	public void SetDoubleCoinDayState(bool isOn)
	{
		// Toggled on its own, independent of the NormalPlayButton state that ShowPage sets.
		DoubleCoinDayPlayButton.SetActive(isOn);
	}

	public void SetFishSkin(sbyte FishId, sbyte skinId)
	{
        // The id is cast straight to FishType; fishType is not updated, so the lobby eat sound
        // keeps the fish from SetFish.
        fishIcon.SetFish((FishType)FishId, 0, skinId);
    }

    public void UpdateQuestButton(bool isEmpty, bool HasNewQuest, bool HasQuestsToClaim)
    {
        QuestButton.UpdateQuestButton(isEmpty, HasNewQuest, HasQuestsToClaim);
    }

    public void UpdatePlayButtonPatice(bool visible, int count, int max)
    {
    }

    public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
	{
		switch (state)
		{
			case LobbyTutorialState.TAP_FISH_BOWL_SLOT:
			case LobbyTutorialState.TAP_FORCE_OPEN:
			case LobbyTutorialState.TAP_OPEN:
				// Picks the first slot holding the tutorial fish bowl; if none does, the break
				// leads to the final return of null.
				FishBowlSlotController controller = fishBlowSlotControllers.FirstOrDefault(s => s.HasTutorialFishBowlInSlot);
				if (controller != null)
				{
					return controller.GetLobbyTutorialAction(state);
				}
				break;
			case LobbyTutorialState.LOBBY_WELCOME:
			case LobbyTutorialState.ONE_MORE_GAME:
            case LobbyTutorialState.HAPPY_HUNTING:
                // These intro states anchor to the page's own transform instead of a button.
                return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_INTRO, fishBubbleData, state, null, transform, null);
			case LobbyTutorialState.START_BATTLE:
				return new LobbyTutorialAction(LobbyTutorialActionType.CALLOUT, playBubbleData, state, playButton, null, null);
			case LobbyTutorialState.TAP_FISH_COLLECTION:
				return new LobbyTutorialAction(LobbyTutorialActionType.CALLOUT, fishBubbleData, state, fishParentButton, null, null);
			case LobbyTutorialState.TAP_QUEST_TO_LEARN:
			case LobbyTutorialState.TAP_QUEST_TO_COLLECT:
			case LobbyTutorialState.TAP_QUEST_CLIAM_REWARD:
				return QuestButton.GetLobbyTutorialAction(state);
		}
		// Null tells the caller this page has no action for the state.
		return null;
	}

	public void UpdateFishCollectionUpdateCount(int count)
	{
		fishCollectionCountText.text = count.ToString();
		// The count text is always written, but the badge shows only for counts above zero.
		fishCollectionUpdateCount.gameObject.SetActive(count > 0);
	}

	public void UpdateUnlockStatusForButton(int currentCount)
	{
		// The same count goes to every button, and each one applies its own unlock rule.
		TaskButton.UpdateButtonEnable(currentCount);
		FreeShellButton.UpdateButtonEnable(currentCount);
		FacebookButton.UpdateButtonEnable(currentCount);
	}

	public void UpdateTaskButton(bool isAllTaskCompleted)
	{
		TaskButton.UpdateTaskButton(isAllTaskCompleted);
	}

	public void UpdateFacebookButton(bool isFBConnected)
	{
		FacebookButton.UpdateFacebookButton(isFBConnected);
	}

    /// <summary>
    /// This method and the two after it each enable exactly one of the three groups, so only one
    /// state shows at a time.
    /// </summary>
    public void OnReadyToUnlockEvo()
    {
        UnlockReadyGroup.SetActive(true);
        ProgressBarGroup.SetActive(false);
        CollectReadyGroup.SetActive(false);
    }

    public void OnReadyToCollect()
    {
        UnlockReadyGroup.SetActive(false);
        ProgressBarGroup.SetActive(false);
        CollectReadyGroup.SetActive(true);
    }

    public void OnReadyToProgress()
    {
        UnlockReadyGroup.SetActive(false);
        ProgressBarGroup.SetActive(true);
        CollectReadyGroup.SetActive(false);
    }

}
