/*
 * Drives one evolution slot of a fish set, showing the fish icon or an egg, a progress bar, a
 * hatch timer and a collect button according to the evolution's state. SetFishData is the entry
 * point: it stores the evolution number and the info object, then UpdateProcessBarByFishCardData
 * branches into locked or breeding setup. A once-per-second coroutine refreshes the countdown from
 * the stored info while breeding. Clicks are reported as events carrying the stored evolution
 * number, and a tap on the icon becomes a collect request once the evolution is ready to hatch.
 */
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI;
using EatMe.UI.Bubble;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Util.TaskManager;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FishSetEvolveView : MonoBehaviour, IGetLobbyTutorialAction
{
    private const string PROGRESS_BAR_FORMAT = "{0}/{1}";
    public FishIcon fishIcon;
    public GameObject processBar;
    public Image processBarAmount;
    public Image hatchIcon;
    public TextMeshProUGUI processBarText;
    public Button fishButton;
    public Button collectButton;
    public Image selectedImage;
    public GameObject eggImage;
    public AnimatedClockView clockView;
    public Sprite progressbar_blue;
    public Sprite progressbar_green;
    public Sprite progressbar_yellow;

    public BubbleMsgViewData bubblePointData;

    public event Action<sbyte> OnEvloveFishIconClickedEvent;
    public event Action<sbyte> OnCollectEvloveFishClickedEvent;

    /// <summary>
    /// Kept after SetFishData so the timer loop and click handlers read the current state.
    /// </summary>
    private SM_FISH_EVOLUTION_INFO evolutionInfo;
    private sbyte evolution;

    private void Awake()
    {
        fishButton.onClick.AddListener(OnEvloveFishIconClicked);
        collectButton.onClick.AddListener(OnCollectEvloveFishClicked);
        SetSelected(false);
    }

    private void Start()
    {
        // Running the coroutine on the task manager means it keeps going while this object is
        // inactive, and the loop's own null check ends it once this view is destroyed.
        MonoSingleton<UnityTaskManager>.Instance.StartCoroutine(UpdateHatchTimerLoop());
    }

    private IEnumerator UpdateHatchTimerLoop()
    {
        // Unity's overloaded null check is true after destruction, so this condition stops the
        // loop when the view is destroyed.
        while(this != null)
        {
            if (evolutionInfo != null && evolutionInfo.fishState == FishEvolutionState.BREEDING)
                UpdateHatchTimer();
            yield return new WaitForSeconds(1);
        }
    }

    private void UpdateHatchTimer()
    {
        // Hides the "collected/needed" text while breeding so the clock takes its place; in the
        // locked state the text stays visible.
        processBarText.gameObject.SetActive(!(evolutionInfo.fishState == FishEvolutionState.BREEDING));
        clockView.gameObject.SetActive(evolutionInfo.TimeRemainingMs > 0);
        // Milliseconds are truncated to whole seconds, e.g. 2500 ms shows as 2.
        clockView.UpdateClockTimer((int)(evolutionInfo.TimeRemainingMs / 1000));
    }

    private void OnEvloveFishIconClicked()
    {
        // Once the evolution is ready to hatch, tapping the icon acts like the collect button
        // instead of raising the icon event.
        if (evolutionInfo.IsReadyToHatch)
        {
            OnCollectEvloveFishClicked();
        }
        else if (OnEvloveFishIconClickedEvent != null) OnEvloveFishIconClickedEvent(evolution);
    }

    private void OnCollectEvloveFishClicked()
    {
        if (OnCollectEvloveFishClickedEvent != null) OnCollectEvloveFishClickedEvent(evolution);
    }

    private string GetTimeString(float sec)
    {
        return TimeUtil.GetHMSTimeStringBySec(sec);
    }

    protected void UpdateCollectButtonVisible(bool visible)
    {
        collectButton.gameObject.SetActive(visible);
    }

    protected void UpdateProcessBarVisible(bool visible)
    {
        processBar.SetActive(visible);
    }

    protected void UpdateProcessBarAmount(float ratio)
    {
        // Keeps the fill within 0 to 1, e.g. a ratio of 1.2 fills the bar only to 1.
        processBarAmount.fillAmount = Mathf.Clamp01(ratio);
    }

    protected void UpdateProcessBarSprite(Sprite sprite)
    {
        processBarAmount.sprite = sprite;
    }

    protected void UpdateHatchIconVisible(bool flag)
    {
        hatchIcon.enabled = flag;
    }

    protected void UpdateProcessBarText(string text)
    {
        processBarText.text = text;
    }

    protected void UpdateProcessBarByFishCardData(SM_FISH_EVOLUTION_INFO info)
    {
        evolutionInfo = info;
        UpdateCollectButtonVisible(evolutionInfo.IsReadyToHatch);
        // Unlocked evolutions have no bar; the switch below only sets up the locked and breeding
        // states.
        UpdateProcessBarVisible(!(evolutionInfo.fishState == FishEvolutionState.UNLOCKED));
        switch (evolutionInfo.fishState)
        {
            case FishEvolutionState.LOCKED:
                SetupLockedState(evolutionInfo);
                break;
            case FishEvolutionState.BREEDING:
                SetupBreedingState(evolutionInfo);
                break;
            case FishEvolutionState.UNLOCKED:
                break;
        }
    }

    /// <summary>
    /// While breeding, the bar is full and yellow, and the clock shows progress instead of the
    /// hatch icon.
    /// </summary>
    private void SetupBreedingState(SM_FISH_EVOLUTION_INFO evolutionInfo)
    {
        UpdateProcessBarAmount(1);
        UpdateProcessBarSprite(progressbar_yellow);
        UpdateHatchIconVisible(false);
        UpdateHatchTimer();
    }

    private void SetupLockedState(SM_FISH_EVOLUTION_INFO evolutionInfo)
    {
        int totalItemCollected = evolutionInfo.GetTotalItemsCollected();
        int totalItemNeedById = evolutionInfo.GetTotalItemsNeeded();
        // The float cast avoids integer division, e.g. 3 collected of 5 needed gives 0.6, with the
        // text "3/5" and a blue bar that turns green with the hatch icon once all items are in.
        float processRatio = totalItemCollected / (float)totalItemNeedById;
        UpdateProcessBarAmount(processRatio);
        UpdateProcessBarSprite(evolutionInfo.HasCollectedAllItems() ? progressbar_green : progressbar_blue);
        UpdateHatchIconVisible(evolutionInfo.HasCollectedAllItems());
        UpdateHatchTimer();
        UpdateProcessBarText(string.Format(PROGRESS_BAR_FORMAT, totalItemCollected, totalItemNeedById));
    }

    /// <summary>
    /// The icon is white only when unlocked and gray otherwise, and it is swapped for the egg image
    /// while breeding, before the bar is updated for the same state.
    /// </summary>
    public void SetFishData(SM_FISH_EVOLUTION_INFO evolutionInfo, int activeSkinId = 0)
    {
        evolution = evolutionInfo.evolution;
        fishIcon.SetFish(evolutionInfo.FishType, evolutionInfo.evolution, activeSkinId);
        fishIcon.SetColor(evolutionInfo.fishState == FishEvolutionState.UNLOCKED ? Color.white : Color.gray);
        fishIcon.gameObject.SetActive(!(evolutionInfo.fishState == FishEvolutionState.BREEDING));
        eggImage.gameObject.SetActive(evolutionInfo.fishState == FishEvolutionState.BREEDING);
        UpdateProcessBarByFishCardData(evolutionInfo);
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetSelected(bool selected)
    {
        selectedImage.enabled = selected;
    }

    /// <summary>
    /// Both tutorial states force a click on the fish button; other states return null so this slot
    /// takes no part.
    /// </summary>
    public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
    {
        switch (state)
        {
            case LobbyTutorialState.TAP_FISH_SET:
            case LobbyTutorialState.INTRO_FISH_COLLECTION_3:
                return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_CLICK, bubblePointData, state, fishButton);
            default:
                return null;
        }        
    }
}
