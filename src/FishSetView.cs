/*
 * Unity view for one fish set in a scrolling list. UpdateFishSetController stores the set and its
 * evolution 0 info, then refreshes the title, icon and progress bar, and hatch sections in turn;
 * the other view methods read that stored evolution, so it must be called first. Button clicks and
 * update requests are raised as events carrying the fish id, leaving the handling to subscribers.
 * While the evolution is breeding, a repeating task counts down the hatch clock.
 */
using Calleza.Packets;
using Calleza.Enums;
using UnityEngine;
using UnityEngine.UI;
using System;
using EatMe.UI;
using EatMe.UI.Bubble;
using TMPro;
using EatMe.Tutorial;
using BranoVex.Util.TaskManager;
using EatMe.Scripts.Util;
using SmartLocalization;
using EatMe.Character;
using EatMe.FishCollection;

public class FishSetView : MonoBehaviour, IFishSetView, IGetLobbyTutorialAction, BranoVex.CustomScrollview.ICustomScrollviewItem, BranoVex.Util.IView
{
	#region Variables & Properties
	private const string QUESTION_MARK = "?";
	private const string FISH_ID_FORMAT = "{0} of 7";
	private const string COLLECT_TEXT_FORMAT = "{0} / {1}";

	[SerializeField] public Image TitleRarityBG = null;
	[SerializeField] public Text FishIdText = null; 		//Fish1 - 7
	[SerializeField] public Text UnlockedFishNameText = null;      //Angler Fish etc
	[SerializeField] public Text LockedFishNameText = null;      //Angler Fish etc
	[SerializeField] public TextMeshProUGUI levelText = null;
	[SerializeField] public Image levelProgressBarFill = null;
	[SerializeField] public GameObject LockedTitleView = null; 
	[SerializeField] public GameObject UnlockedTitleView = null; 
	[SerializeField] public FishIcon fishIcon = null; 
	[SerializeField] public GameObject collectProgressBar = null; 
	[SerializeField] public Image collectProgressBarFill = null;
	[SerializeField] public TextMeshProUGUI collectProgressBarText = null;
	[SerializeField] public GameObject collectingView = null;
	[SerializeField] public GameObject collectFinishedView = null;
	[SerializeField] public GameObject fishIconView = null;
	[SerializeField] public AnimatedClockView hatchClockView = null;
	[SerializeField] public GameObject hatchEggView = null;
	[SerializeField] public Button collectBtn = null;
	[SerializeField] public Button selectBtn = null;
	[SerializeField] public Button fishSetButton = null;
	[SerializeField] public Sprite[] TitleRatitySprites = null;
	[SerializeField] public Text SelectedText = null;
	[SerializeField] public Text CollectBtnText = null;
	[SerializeField] public Text SelectBtnText = null;
	[SerializeField] public CanvasGroup canvasGroup = null;
	[SerializeField] public BubbleMsgViewData selectBtnTutData;

	private FishSet fishSet;
	private SM_FISH_EVOLUTION_INFO evolution;
	private int hatchingTimeRemainInSec;
	private RepeatableTask hatchingTask;

	private bool isSelected;
	private bool isCenter;

	//For Comm
	public event Action<int> OnRequestFishSetInfoPopupEvent;
	public event Action<int> OnRequestSelectFishSetEvent;
	public event Action<int> OnRequestCollectFishSetEvent;
	public event Action<int> OnRequestUpdateFishSetByIdEvent;
	[System.Obsolete]
	public event Action OnSelectFishSetEvent;
	[System.Obsolete]
	public event Action<sbyte> OnSelectEvolutionEvent;

	//For Mediator
	public int ItemId
	{
		get
		{
			// -1 until a fish set is assigned; this is the id sent with every request event.
			return fishSet != null ? fishSet.FishId : -1;
		}
	}
	public float Alpha
	{
		get
		{
			return canvasGroup.alpha;
		}
		set
		{
			canvasGroup.alpha = value;
		}
	}

	/// <summary>
	/// Only UNLOCKED counts as found; reads the stored evolution, so it fails before
	/// UpdateFishSetController has run.
	/// </summary>
	private bool isFishSetFound
	{
		get
		{
			return evolution.fishState == FishEvolutionState.UNLOCKED;
		}
	}

	/// <summary>
	/// The icon is shown in every state except BREEDING, and the hatch egg view uses the inverse.
	/// </summary>
	private bool showFishIconView
	{
		get
		{
			return !(evolution.fishState == FishEvolutionState.BREEDING);
		}
	}

	#endregion
	#region MonoBehaviour
	void Awake()
	{
		collectBtn.onClick.AddListener(OnCollectClicked);
		selectBtn.onClick.AddListener(OnSelectClicked);
		fishSetButton.onClick.AddListener(OnFishSetClicked);

		SelectedText.text = LanguageManager.Instance.GetTextValue("Selected").ToUpper();
		CollectBtnText.text = LanguageManager.Instance.GetTextValue("collect");
		SelectBtnText.text = LanguageManager.Instance.GetTextValue("select");

		// Both buttons start hidden; select visibility and hatch state switch them on later.
		selectBtn.gameObject.SetActive(false);
		collectBtn.gameObject.SetActive(false);
	}
	#endregion
	#region Methods

	private void OnFishSetClicked()
	{
		OnRequestFishSetInfoPopupEvent?.Invoke(ItemId);
	}

	private void OnSelectClicked()
	{
		OnRequestSelectFishSetEvent?.Invoke(ItemId);
	}

	private void OnCollectClicked()
	{
		OnRequestCollectFishSetEvent?.Invoke(ItemId);
	}

	/// <summary>
	/// Updates the views that display currently selected fish set
	/// </summary>
	protected void UpdateFishSetTitle()
	{
		UnlockedFishNameText.text = fishSet.Name;
		LockedFishNameText.text = fishSet.Name;
		// FishId is zero-based, so id 0 is shown as "1 of 7".
		FishIdText.text = string.Format(FISH_ID_FORMAT, fishSet.FishId + 1);
		// The sprite array is indexed by the rarity's numeric value, so it needs an entry for each
		// rarity used.
		TitleRarityBG.sprite = TitleRatitySprites[(int)fishSet.Rarity];

		levelText.text = fishSet.Level.ToString();
		// Clamped so surplus experience shows a full bar; 150 of 100 gives 1.
		levelProgressBarFill.fillAmount = Mathf.Clamp01((float)fishSet.Exp / (float)fishSet.ExpToNextLevelCost);

		LockedTitleView.SetActive(evolution.fishState != FishEvolutionState.UNLOCKED);
		UnlockedTitleView.SetActive(evolution.fishState == FishEvolutionState.UNLOCKED);
	}

	protected void UpdateFishIconView()
	{
		fishIconView.SetActive(showFishIconView); 
		if (showFishIconView)
		{
			// update fish icon view
			fishIcon.SetFish(fishSet.FishType, 0, fishSet.ActiveSkinId);
			// Drawn grey until the evolution is unlocked.
			fishIcon.SetColor(isFishSetFound ? Color.white : Color.grey);

			// update progress bar
			UpdateCollectProgressBar();
		}
	}

	protected void UpdateCollectProgressBar()
	{
		int value = evolution.GetTotalItemsCollected();
		int max = evolution.GetTotalItemsNeeded();
	
		bool hasGoldChest = evolution.HasCollectedAllItems();

		// The bar appears only once some part is found and disappears after unlocking.
		collectProgressBar.SetActive(evolution.HasFoundAnyParts() && evolution.fishState != FishEvolutionState.UNLOCKED);
		collectingView.SetActive(!hasGoldChest);
		collectFinishedView.SetActive(hasGoldChest);

		// For example 6 of 8 collected gives a fill of 0.75 and the text "6 / 8".
		collectProgressBarFill.fillAmount = Mathf.Clamp01((float)value / (float)max);
		collectProgressBarText.text = string.Format(COLLECT_TEXT_FORMAT, value, max);
	}

	protected void UpdateFishHatchView()
	{
		hatchEggView.SetActive(!showFishIconView);

		if(!showFishIconView)
		{
			// Only updated while breeding; otherwise the button keeps its previous visibility.
			collectBtn.gameObject.SetActive(evolution.IsReadyToHatch);
			// Integer division truncates, so 2500 ms shows as 2 seconds; an overdue finish time
			// gives a negative value.
			hatchingTimeRemainInSec = (int)(evolution.TimeRemainingMs / 1000);
			hatchClockView.gameObject.SetActive(!evolution.IsReadyToHatch && evolution.fishState == FishEvolutionState.BREEDING);
			hatchClockView.UpdateClockTimer(hatchingTimeRemainInSec);

			// Cancelling the earlier task keeps repeated refreshes from running several countdowns
			// at once.
			if (hatchingTask != null)
			{
				hatchingTask.Cancel();
				hatchingTask = null;
			}
			// HatchingTimeUpdate lowers the stored seconds on each run and reports whether any
			// remain.
			hatchingTask = MonoSingleton<BranoVex.Util.TaskManager.UnityTaskManager>.Instance.AddRepetableTask(HatchingTimeUpdate, 1000);
		}
	}

	protected bool HatchingTimeUpdate()
	{
		// Pre-decrement: starting from 3, the clock shows 2, 1, 0 and the third call returns
		// false.
		hatchClockView.UpdateClockTimer(--hatchingTimeRemainInSec);
		return hatchingTimeRemainInSec > 0;
	}
	#endregion
	#region IFishSetView
	public void UpdateFishSetController(FishSet fishSetSet)
	{
		fishSet = fishSetSet;
		// Only evolution 0 of the set is ever displayed.
		evolution = fishSetSet.GetEvolutionInfo(0);
		UpdateFishSetTitle();
		UpdateFishIconView();
		UpdateFishHatchView();
	}

	public void SetParent(Transform gameObject)
	{
		transform.SetParent(gameObject, false);
	}

	public void UpdateFishSetSelected(bool selected)
	{
		isSelected = selected;
		SelectedText.gameObject.SetActive(selected);
		UpdateSelectButtonVisible();
	}

	public void RequestUpdateFishSetById(int fishId)
	{
		// Raised only when the requested fish differs from the one already shown.
		if (ItemId != fishId)
		{
			OnRequestUpdateFishSetByIdEvent?.Invoke(fishId);
		}
	}

	public void UpdateSelectButtonVisible(bool isCenterItem)
	{
		isCenter = isCenterItem;
		UpdateSelectButtonVisible();
	}

	private void UpdateSelectButtonVisible()
	{
		// Requires both the centre position and the unlocked state; isCenter stays false until
		// UpdateSelectButtonVisible(bool) is called.
		selectBtn.gameObject.SetActive(isCenter && evolution.fishState == FishEvolutionState.UNLOCKED);
	}

	#endregion
	#region IGetLobbyTutorialAction

	public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
	{
		// The lobby tutorial forces a click on the select button, showing selectBtnTutData as its
		// bubble.
		return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_CLICK, selectBtnTutData, state, selectBtn);
	}
	#endregion
}
