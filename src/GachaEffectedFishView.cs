/*
 * Shows how a gacha reward advances a fish evolution. UpdateEffectedFish reads the evolution
 * packet to set the item counts before and after the reward and resets the visuals.
 * StartProgressBarAnimation then fills the bar over time through a repeatable task, or
 * SkipAnimation jumps straight to the final count. UpdateProgressBar is the shared renderer and
 * switches to the green bar and completion message once the bar is full. On skip, a full bar plays
 * a pop scale tween, and HasPopAnimation stays true until it ends.
 */
using System;
using System.Linq;
using EatMe.Scripts.Util;
using Calleza.Packets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Audio;
using EatMe.FishBowl;
using EatMe.FishCollection;
using EatMe.Tutorial;
using EatMe.UI.Bubble;

public class GachaEffectedFishView : MonoBehaviour, IGetLobbyTutorialAction {
    const string PROGRESS_BAR_FORMAT = "{0:0} / {1:0}";
    const string EVOLUTION_COMPLETE = "Evolution Completed";
    const string EVOLUTION_DISCOVER = "New Evolution Discovered";

    public Image RarityBG;
    public FishIcon fishIcon;
    public Image progressBarAmount;
    public TextMeshProUGUI progressBarAmountText;
    public Image greenBar;
    public Image msgBG;
    public Text msgText;

    public Transform ViewTransform;
    public ParticleSystem speckle;
    public BubbleMsgViewData bubbleData;
    
    protected float beforeAmount;
    protected float collectedAmount;
    protected float totalAmountNeeds;
    protected float progressBarFillAmount;

    protected BranoVex.Util.TaskManager.RepeatableTask animationTask;
    protected float animationTimer;
    protected float animationTime;
    protected float animationTimeRatio;
    protected float animationValue;

    public bool HasPopAnimation { get; private set; }

    public bool IsAnimationNeeded { get; private set; }
    public bool IsTutorialFish { get { return fishIcon.FishId == 0; } }
    public LobbyTutorialState TutorialState {
        get {
            // Keyed on the count before the reward: 0 and 1 map to tutorial steps, 3 maps to
            // completion, and 2 or any other value logs a warning and returns ERROR.
            switch ((int)beforeAmount) {
                case 0:
                    return LobbyTutorialState.FIRST_PART_FOUND;
                case 1:
                    return LobbyTutorialState.FIND_TWO_MORE_PARTS;
                case 3:
                    return LobbyTutorialState.EVOLUTION_COMPLETED;
                default:
                    Debug.LogWarning ("== GachaEffectedFishView Getting Items 3/4, nothing tutotial, return error and do nothing  ===");
                    return LobbyTutorialState.ERROR;
            }
        }
    }

    public void UpdateEffectedFish(Calleza.Packets.SM_FISH_EVOLUTION_INFO info, int rewardCount, int itemId) {
        var itemRequiredStatus = info.ItemsRequiredStatus.FirstOrDefault (i => i.ItemId == itemId);
        totalAmountNeeds = info.GetTotalItemsNeeded ();
        beforeAmount = info.GetPrevTotalItemsCollected ();
        // The discovery message shows only when nothing was collected before; UpdateProgressBar
        // replaces it with the completion text if the bar fills.
        msgBG.gameObject.SetActive (beforeAmount == 0);
        msgText.text = EVOLUTION_DISCOVER;
        // Only an item not collected before adds to the count, capped at that item's required
        // amount. Example: before 1, reward 3, required 2 gives 3; an item already collected
        // leaves 1.
        collectedAmount = beforeAmount + Mathf.Min (!itemRequiredStatus.IsCollectedBefore ? rewardCount : 0, itemRequiredStatus.ItemRequiredAmount);
        IsAnimationNeeded = !itemRequiredStatus.IsCollectedBefore;
        speckle.gameObject.SetActive (false);
        itemRequiredStatus.ResetPrevItemCollectedCount ();
        UpdateProgressBar (beforeAmount);

        Debug.LogFormat ("=== UpdateEffectedFish : before:{0} | after:{1} | total:{2} | rewardCount:{3}", beforeAmount, collectedAmount, totalAmountNeeds, rewardCount);
        RarityBG.sprite = GetBackgroundSprite (itemRequiredStatus.ItemRarity);
        fishIcon.SetFish (info.FishType, info.evolution, 0);
        fishIcon.SetGray (true);
        ViewTransform.localScale = Vector3.one;
        HasPopAnimation = false;
    }

    public void StartProgressBarAnimation(float time) {
        Debug.LogFormat ("=== StartProgressBarAnimation ===");

        // Cancelling first keeps two tasks from driving the bar at once when the animation is
        // restarted or skipped.
        if (animationTask != null) {
            animationTask.Cancel ();
            animationTask = null;
        }

        animationTime = time;
        animationTimer = 0;
        animationTimeRatio = 0;
        animationValue = beforeAmount;
        animationTask = MonoSingleton<BranoVex.Util.TaskManager.UnityTaskManager>.Instance.AddRepetableTask (ProgressBarAnimation);
    }

    public void SkipAnimation () {
        Debug.LogFormat ("=== SkipAnimation ===");

        if (animationTask != null) {
            animationTask.Cancel ();
            animationTask = null;
        }

        // A Lerp t of 1 yields collectedAmount, the same end value the timed animation reaches.
        animationValue = Mathf.Lerp (beforeAmount, collectedAmount, 1);
        UpdateProgressBar (animationValue);

        if (progressBarFillAmount >= 1) {
            HasPopAnimation = true;
            speckle.gameObject.SetActive (true);
            // The two tweens form one pop: scale to 1.25 over 0.25 s, then after a 0.25 s delay
            // back to 1, where ResetPopAnimation clears HasPopAnimation.
            iTween.ScaleTo (ViewTransform.gameObject, iTween.Hash (
                "scale", Vector3.one * 1.25f,
                "time", 0.25f,
                "easetype", iTween.EaseType.easeOutExpo
            ));
            iTween.ScaleTo (ViewTransform.gameObject, iTween.Hash (
                "scale", Vector3.one,
                "time", 0.25f,
                "easetype", iTween.EaseType.easeInBack,
                "delay", .25f,
                "oncomplete", (Action)ResetPopAnimation
            ));
        }
    }

    public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state) {
        return new LobbyTutorialAction (LobbyTutorialActionType.FORCE_INTRO, bubbleData, state, null, ViewTransform);
    }

    protected void ResetPopAnimation() {
        ViewTransform.localScale = Vector3.one;
        HasPopAnimation = false;
    }

    protected bool ProgressBarAnimation() {
        animationTimer += Time.deltaTime;
        // Mathf.Lerp clamps the ratio at 1, so a frame that overshoots animationTime still lands
        // exactly on collectedAmount, and the return value turns false on that frame.
        animationTimeRatio = animationTimer / animationTime;
        animationValue = Mathf.Lerp (beforeAmount, collectedAmount, animationTimeRatio);
        UpdateProgressBar (animationValue);

        return animationTimer < animationTime;
    }

    protected void UpdateProgressBar(float currentValue) {
        // Example: 2.6 of 4 gives fill 0.65 and the text "3 / 4". At 4 or more the fill clamps to
        // 1, the plain bar hides and the green bar shows.
        progressBarFillAmount = Mathf.Clamp01 (currentValue / totalAmountNeeds);
        progressBarAmountText.text = string.Format (PROGRESS_BAR_FORMAT, Mathf.RoundToInt (currentValue), totalAmountNeeds);
        progressBarAmount.fillAmount = progressBarFillAmount;
        progressBarAmount.gameObject.SetActive (progressBarFillAmount < 1);
        greenBar.gameObject.SetActive (progressBarFillAmount >= 1);
        if (progressBarFillAmount >= 1) {
            msgBG.gameObject.SetActive (progressBarFillAmount >= 1);
            msgText.text = EVOLUTION_COMPLETE;
        }
    }

    protected Sprite GetBackgroundSprite(Calleza.Enums.Rarity rarity) {
        return BranoVex.Util.Singleton<ResourcesService>.Instance.GetItemBGSprite (rarity);
    }
}
