/*
 * Shows the locked or breeding state of one fish evolution: the required parts, the hatch,
 * speed-up and collect buttons, a countdown clock and an egg. UpdateView stores the evolution info
 * and then refreshes the parts, timer, speed-up cost and buttons in turn, and it hides the whole
 * view once the state is UNLOCKED. Clicks only raise events, but hatching first plays an animation
 * that merges the parts into the egg and raises the hatch request when it ends. A coroutine on the
 * shared task manager refreshes the clock every second while the state is BREEDING.
 */
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Util.TaskManager;
using SmartLocalization;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.FishCollection
{
    public class FishSetInfoLockedView : MonoBehaviour, IGetLobbyTutorialAction
    {
        /// <summary>
        /// Real-money cost with a dollar sign and two decimals; under a culture that uses a point
        /// as the decimal separator, 4.5 becomes "$4.50".
        /// </summary>
        private const string REAL_MONEY_COST_FORMAT = @"${0:F2}";
        /// <summary>
        /// TextMeshPro sprite tag: an amount of 250 with a currency whose integer value is 1 gives
        /// "250&lt;sprite=1&gt;".
        /// </summary>
        private const string CURRENCY_COST_FORMAT = @"{0}<sprite={1}>";

        public PartsView PartViewPrefab;
        public GridLayoutGroup PartGrid;
        public Image ProcessBarAmount;
        public Button HatchBtn;
        public Button SpeedUpBtn;
        public Button CollectBtn;
        public Text HatchBtnText;
        public Text SpeedUpBtnText;
        public Text CollectText;
        public TextMeshProUGUI SpeedUpBtnCostText;
        public CurrencyType SpeedUpCostCurrency;
        public AnimatedClockView clockView;
        public UI.Bubble.BubbleMsgViewData bubbleData;
        public SkeletonGraphic fishEgg;
        public SkeletonGraphic evoEffect;

        /// <summary>
        /// GetPartsView creates part views as they are needed, and they are reused after that;
        /// UpdateParts hides the unused ones and never removes them.
        /// </summary>
        private List<PartsView> partViewList;
        private SM_FISH_EVOLUTION_INFO evolutionInfo;
        /// <summary>
        /// Holds a value only while the hatch animation runs; the coroutine clears it itself before
        /// it raises the hatch request.
        /// </summary>
        private Coroutine hatchAnimation;

        public event Action OnRequestHatchEvent;
        public event Action OnRequestSpeedUpEvent;
        public event Action OnRequestCollectEvent;

        public bool IsPlayingHatchAnimation { get { return hatchAnimation != null;  } }
        
        private void Awake()
        {
            partViewList = new List<PartsView>();
            HatchBtn.onClick.AddListener(OnHatchClicked);
            SpeedUpBtn.onClick.AddListener(OnSpeedUpClicked);
            CollectBtn.onClick.AddListener(OnCollectClicked);

            HatchBtnText.text = LanguageManager.Instance.GetTextValue("Button_Hatch");
            SpeedUpBtnText.text = LanguageManager.Instance.GetTextValue("Button_Speedup");
            CollectText.text = LanguageManager.Instance.GetTextValue("collect");
            this.evoEffect.gameObject.SetActive(false);
        }

        private void Start()
        {
            // The loop runs on the task manager's component, not on this one, so it keeps ticking
            // when SetViewVisible(false) deactivates this view.
            MonoSingleton<UnityTaskManager>.Instance.StartCoroutine(UpdateHatchTimerLoop());
        }

        private IEnumerator UpdateHatchTimerLoop()
        {
            while (true)
            {
                // The null check covers ticks that come before the first UpdateView.
                if (evolutionInfo != null && evolutionInfo.fishState == FishEvolutionState.BREEDING)
                    UpdateHatchTimer();
                yield return new WaitForSeconds(1);
            }
        }

        private IEnumerator StartHatchAnimation()
        {
            // The layout group is disabled so that it doesn't snap the parts back during the
            // tween; UpdateParts turns it on again.
            PartGrid.enabled = false;
            // Each visible part is anchored to the center and then moved to the local origin over
            // 0.5 s.
            partViewList.ForEach((part) => {
                if (part.gameObject.activeInHierarchy)
                {
                    part.AnchorCenter();
                    iTween.MoveTo(part.gameObject, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
                }
            });
            // Waits for the part tween to finish before it shows the burst effect and the egg.
            yield return new WaitForSeconds(0.5f);
            evoEffect.gameObject.SetActive(true);
            Spine.TrackEntry track = evoEffect.AnimationState.SetAnimation(0, evoEffect.startingAnimation, false);
            // The effect plays once and is hidden again when its animation completes.
            track.Complete += (state, index, loopCount) => {
                evoEffect.gameObject.SetActive(false);
            };
            fishEgg.gameObject.SetActive(true);
            fishEgg.transform.localScale = Vector3.zero;
            iTween.ScaleTo(fishEgg.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
            // Leaves time for the 0.5 s egg scale-up before the animation counts as finished.
            yield return new WaitForSeconds(1f);
            // Cleared before the event is raised, so handlers see IsPlayingHatchAnimation as
            // false.
            hatchAnimation = null;
            if (OnRequestHatchEvent != null) OnRequestHatchEvent();
        }

        private void OnHatchClicked()
        {
            // Disabled at once so that a second click can't start another animation;
            // UpdateHatchAndSpeedUpButtonVisible sets the button's interactability again.
            HatchBtn.interactable = false;
            hatchAnimation = StartCoroutine(StartHatchAnimation());
        }

        private void OnSpeedUpClicked()
        {
            if (OnRequestSpeedUpEvent != null) OnRequestSpeedUpEvent();
        }

        private void OnCollectClicked()
        {
            if (OnRequestCollectEvent != null) OnRequestCollectEvent();
        }

        protected PartsView GetPartsView(int i)
        {
            // A view that already exists for index i is reused; otherwise a new one is created
            // under the grid and appended. UpdateParts asks for indices in order, so a new view
            // always lands at index i.
            if (i < partViewList.Count)
            {
                return partViewList[i];
            }
            var newView = GameObjectUtil.InstantiatePrefabInChildren<PartsView>(PartGrid.gameObject, PartViewPrefab);
            partViewList.Add(newView);
            return newView;
        }

        protected void UpdateParts(ItemRequiredStatus[] items)
        {
            PartGrid.enabled = true;
            // The loop runs to the larger count so that leftover views get hidden: five views with
            // three items fill views 0–2 and hide 3–4, while three views with five items create
            // two more.
            var maxItems = Mathf.Max(partViewList.Count, items.Length);
            for (int i = 0; i < maxItems; i++)
            {
                var partView = GetPartsView(i);
                partView.gameObject.SetActive(i < items.Length);
                if (i < items.Length)
                {
                    partView.SetItemData(items[i]);
                }
            }
        }

        protected void UpdateHatchTimer()
        {
            // Remaining milliseconds are turned into whole seconds with truncation, so 61999 ms
            // shows 61 s.
            clockView.UpdateClockTimer((int)(evolutionInfo.TimeRemainingMs / 1000));
            // The progress bar is emptied on every timer update.
            ProcessBarAmount.fillAmount = 0f;
        }

        protected string GetTimeString(float timeInSec)
        {
            return TimeUtil.GetHMSTimeStringBySec(timeInSec);
        }

        protected string GetCostString(float cost, CurrencyType currencyType)
        {
            if(currencyType ==  CurrencyType.REAL_MONEY)
            {
                return string.Format(REAL_MONEY_COST_FORMAT, cost);
            } 
            // Other currencies show the cost truncated to an int. The sprite index comes from the
            // SpeedUpCostCurrency field, not from the currencyType argument.
            return string.Format(CURRENCY_COST_FORMAT, (int)cost, (int)SpeedUpCostCurrency);
        }

        protected void UpdateSpeedUpCost()
        {
            int speedUpCost;
            // The cost comes back through the out parameter; when the balance is short, the text
            // turns red and the button is disabled.
            bool hasEnoughToSpeedup = evolutionInfo.HasEnoughToSpeedupBreeding(out speedUpCost);
            SpeedUpBtnCostText.text = GetCostString(speedUpCost, SpeedUpCostCurrency);
            SpeedUpBtnCostText.color = hasEnoughToSpeedup ? Color.white : Color.red;
            SpeedUpBtn.interactable = hasEnoughToSpeedup;
        }

        protected void UpdateHatchAndSpeedUpButtonVisible(FishEvolutionState state)
        {
            // Hatch is clickable only after every item is collected and is shown only while
            // LOCKED. The clock and speed-up show while BREEDING and not yet ready, and collect
            // shows whenever the evolution is ready to hatch, whatever its state.
            HatchBtn.interactable = evolutionInfo.HasCollectedAllItems();
            HatchBtn.gameObject.SetActive((state == FishEvolutionState.LOCKED));
            clockView.gameObject.SetActive(!evolutionInfo.IsReadyToHatch && (state == FishEvolutionState.BREEDING));
            SpeedUpBtn.gameObject.SetActive(!evolutionInfo.IsReadyToHatch && (state == FishEvolutionState.BREEDING));
            CollectBtn.gameObject.SetActive(evolutionInfo.IsReadyToHatch);
            fishEgg.gameObject.SetActive((state == FishEvolutionState.BREEDING));
            PartGrid.gameObject.SetActive((state == FishEvolutionState.LOCKED));
        }

        protected void UpdateLockedViewVisible()
        {
            // Every state except UNLOCKED keeps the view shown.
            SetViewVisible(evolutionInfo.fishState != FishEvolutionState.UNLOCKED);
        }

        public void SetViewVisible(bool flag)
        {
            this.gameObject.SetActive(flag);
        }

        public void UpdateView( SM_FISH_EVOLUTION_INFO info)
        {
            evolutionInfo = info;
            UpdateParts(evolutionInfo.ItemsRequiredStatus);
            UpdateHatchTimer();
            UpdateSpeedUpCost();
            UpdateHatchAndSpeedUpButtonVisible(evolutionInfo.fishState);
            UpdateLockedViewVisible();
        }

        public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
        {
            // TAP_START_HATCH points the forced click at the hatch button; every other state
            // points it at the speed-up button.
            return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_CLICK, bubbleData, state, state == LobbyTutorialState.TAP_START_HATCH ? HatchBtn : SpeedUpBtn);
        }
    }
}
