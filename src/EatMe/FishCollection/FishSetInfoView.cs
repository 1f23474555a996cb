/*
 * Drives the fish set info popup: the header, the level and bonus bar, a row of evolution buttons,
 * the locked and unlocked detail panels, and the skin panel. UpdateFishSetInfo is the single entry
 * that fills every section from one FishSet and a selected evolution index. Button clicks and
 * child view callbacks are turned into outward events, tagged with SelectedEvolutionId or with the
 * evolution id from the clicked button. While the locked view plays its hatch animation, the
 * close, bonus, statistics, customize and info toggle clicks are ignored. It also routes lobby
 * tutorial requests to the child view that owns the targeted control.
 */
using System;
using System.Collections.Generic;
using EatMe.Character;
using EatMe.FishBowl;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = BranoVex.Util.Debug;

namespace EatMe.FishCollection
{
    public class FishSetInfoView : MonoBehaviour, IFishSetInfoView, IGetLobbyTutorialAction,IView
    {
        public event Action OnCustomizeClickedEvent;
        public event Action OnRequestClose;
        public event Action<sbyte> OnClickSkin;
        public event Action<sbyte> OnRequestStartBreedingEvent;
        public event Action<sbyte> OnRequestSpeedupBreedingEvent;
        public event Action<sbyte> OnRequestCollectEvent;
        public event Action<sbyte> OnRequestClaimEvolutionEvent;
        public event Action<sbyte> OnSelectFishModelEvent;
        public event Action OnBonusClickedEvent;
        public event Action OnStatiticClickedEvent;
        public Button CloseBtn;
        public Button BonusOrBadgesBtn;
        public Button StatisticsBtn;
        public Text FishName;
        public TextMeshProUGUI BonusLevelText;
        public Image BonusProcessBarAmount;
        public Text FishModelNameText;

        public FishSetEvolveView FishSetEvolveViewPrefab;
        public GameObject FishEvolveModelGrid;
        /// <summary>
        /// Pool of evolution buttons; entries are hidden instead of destroyed when a set has fewer
        /// evolutions.
        /// </summary>
        protected List<FishSetEvolveView> FishSetEvolveViewList;

        public Button InfoToggleBtn;
        public FishSetInfoLockedView LockedView;
        public FishSetInfoUnlockedView UnlockedView;

        public FishIconView fishIconViewPrefab;
        public GameObject fishIconParent;
        private FishIconView fishIconView;

        public FishSetInfoSkinPanelView fishSkinPanel;

        public BubbleMsgViewData closePopupTutData;

        /// <summary>
        /// Kept so the skin panel can be refreshed from the same set passed to UpdateFishSetInfo.
        /// </summary>
        private FishSet currFishSet;

        /// <summary>
        /// Index of the selected evolution. It is cast to sbyte when the hatch, speed-up and
        /// collect events are raised.
        /// </summary>
        public int SelectedEvolutionId { get; set; }

        /// <summary>
        /// Tracks which detail panel the info toggle shows. UpdateFishSetInfo resets it to false,
        /// meaning the locked panel.
        /// </summary>
        private bool IsShowingUnlockView;

        /// <summary>
        /// The icon view is created once here, and its click is wired to the customize handler. The
        /// hatch, speed-up and collect requests from the locked panel are forwarded without the
        /// hatch animation guard.
        /// </summary>
        private void Awake()
        {
            FishSetEvolveViewList = new List<FishSetEvolveView>();
            fishIconView = GameObjectUtil.InstantiatePrefabInChildren(fishIconParent, fishIconViewPrefab);
            fishIconView.OnButtonClickedEvent += OnCustomizeClicked;
            CloseBtn.onClick.AddListener(OnCloseClicked);
            BonusOrBadgesBtn.onClick.AddListener(OnBonusOrBadgesClicked);
            StatisticsBtn.onClick.AddListener(OnStatisticsClicked);
            InfoToggleBtn.onClick.AddListener(OnRequestToggleInfo);
            LockedView.OnRequestHatchEvent += OnRequestHatch;
            LockedView.OnRequestSpeedUpEvent += OnRequestSpeedUpBreeding;
            LockedView.OnRequestCollectEvent += OnRequestCollect;
            fishIconView.SetButtonText(LanguageManager.Instance.GetTextValue("Button_Customize"));
        }

        /// <summary>
        /// Flips between the locked and unlocked panels, keeping exactly one of them visible.
        /// </summary>
        private void OnRequestToggleInfo()
        {
            if (LockedView.IsPlayingHatchAnimation)
            {
                return;
            }

            IsShowingUnlockView = !IsShowingUnlockView;
            LockedView.SetViewVisible(!IsShowingUnlockView);
            UnlockedView.SetViewVisible(IsShowingUnlockView);
        }

        private void OnRequestHatch()
        {
            if (OnRequestStartBreedingEvent != null)
                OnRequestStartBreedingEvent((sbyte) SelectedEvolutionId);
        }

        private void OnRequestSpeedUpBreeding()
        {
            if (OnRequestSpeedupBreedingEvent != null)
                OnRequestSpeedupBreedingEvent((sbyte) SelectedEvolutionId);
        }

        private void OnRequestCollect()
        {
            if (OnRequestCollectEvent != null)
                OnRequestCollectEvent((sbyte) SelectedEvolutionId);
        }

        private void OnCloseClicked()
        {
            if (LockedView.IsPlayingHatchAnimation)
            {
                return;
            }

            if (OnRequestClose != null)
                OnRequestClose();
        }

        private void OnBonusOrBadgesClicked()
        {
            if (LockedView.IsPlayingHatchAnimation)
            {
                return;
            }
            if (OnBonusClickedEvent != null)
                OnBonusClickedEvent();
        }

        private void OnStatisticsClicked()
        {
            if (LockedView.IsPlayingHatchAnimation)
            {
                return;
            }
            if (OnStatiticClickedEvent != null)
                OnStatiticClickedEvent();
        }

        private void OnCustomizeClicked()
        {
            if (LockedView.IsPlayingHatchAnimation)
            {
                return;
            }
            if (OnCustomizeClickedEvent != null)
                OnCustomizeClickedEvent();
        }

        /// <summary>
        /// Sets the name label and redraws the customize icon for the given evolution and skin.
        /// </summary>
        protected void UpdateFishInfo(FishType fishType, sbyte evolutionId, sbyte skinId, string fishName)
        {
            FishName.text = fishName;
            fishIconView.SetFishIcon(fishType, evolutionId, skinId, fishName);
        }

        /// <summary>
        /// The float cast makes the ratio fractional, and Clamp01 caps the bar. For example, Exp 30
        /// with a cost of 120 fills 0.25, and Exp 150 with a cost of 120 is held at 1.
        /// </summary>
        protected void UpdateLevelAndBonusProcessBar(FishSet fishSetSet)
        {
            BonusLevelText.text = fishSetSet.Level.ToString();
            BonusProcessBarAmount.fillAmount = Mathf.Clamp01((float)fishSetSet.Exp / fishSetSet.ExpToNextLevelCost);
        }

        /// <summary>
        /// Loops over whichever is larger, the pool or the evolution count, so leftover buttons
        /// from a larger set get hidden. For example, with 5 pooled buttons and 3 evolutions,
        /// buttons 3 and 4 are deactivated. Only the button whose index equals evolutionId is
        /// marked selected.
        /// </summary>
        protected void UpdateEvolveButton(FishSet fishSetSet, int evolutionId)
        {
            int viewCount = Mathf.Max(FishSetEvolveViewList.Count, fishSetSet.TotalEvolutions);
            for (int i = 0; i < viewCount; i++)
            {
                bool isEvolution = i < fishSetSet.TotalEvolutions;
                FishSetEvolveView fishSetEvolveView = GetFishSetEvolveView(i);
                fishSetEvolveView.SetActive(isEvolution);
                if (isEvolution)
                {
                    fishSetEvolveView.SetFishData(fishSetSet.GetEvolutionInfo(i), fishSetSet.ActiveSkinId);
                    fishSetEvolveView.SetSelected(evolutionId == i);
                }
            }
        }

        /// <summary>
        /// Returns a pooled button or creates one. Handlers are attached only at creation, so
        /// reused buttons are never subscribed twice.
        /// </summary>
        protected FishSetEvolveView GetFishSetEvolveView(int i)
        {
            if (i < FishSetEvolveViewList.Count)
                return FishSetEvolveViewList[i];
            FishSetEvolveView fishSetEvolveView =
                GameObjectUtil.InstantiatePrefabInChildren(FishEvolveModelGrid, FishSetEvolveViewPrefab);
            fishSetEvolveView.OnCollectEvloveFishClickedEvent += OnRequestClaimEvolution;
            fishSetEvolveView.OnEvloveFishIconClickedEvent += OnSelectFishModel;
            FishSetEvolveViewList.Add(fishSetEvolveView);
            return fishSetEvolveView;
        }

        protected void OnSelectFishModel(sbyte evolutionId)
        {
            if (OnSelectFishModelEvent != null)
                OnSelectFishModelEvent(evolutionId);
        }

        protected void OnRequestClaimEvolution(sbyte evolutionId)
        {
            if (OnRequestClaimEvolutionEvent != null)
                OnRequestClaimEvolutionEvent(evolutionId);
        }

        /// <summary>
        /// Both panels receive the same evolution info; the unlocked panel hides itself when the
        /// state is not UNLOCKED. The toggle button is shown only for evolutions that are not
        /// unlocked. An out-of-range index only logs a warning and leaves the panels unchanged.
        /// </summary>
        protected void UpdateEvolveView(FishSet fishSetSet, int evolutionId)
        {
            if (evolutionId < fishSetSet.TotalEvolutions)
            {
                SM_FISH_EVOLUTION_INFO evolutionInfo = fishSetSet.GetEvolutionInfo(evolutionId);
                LockedView.UpdateView(evolutionInfo);
                UnlockedView.UpdateView(evolutionInfo);
                InfoToggleBtn.gameObject.SetActive(evolutionInfo.fishState != FishEvolutionState.UNLOCKED);
            }
            else
            {
                Debug.LogWarningFormat("=== Trying to show evolution view but evolution info not found : fishType:{0} | evolutionId:{1} ===",
                    fishSetSet.FishType, evolutionId);
            }
        }

        protected void UpdateFishModelName(FishSet fishSetSet, int evolutionId)
        {
            FishModelNameText.text = fishSetSet.GetEvolutionInfo(evolutionId).Name;
        }

        /// <summary>
        /// The header icon is always drawn for evolution 0 with the active skin, whatever evolution
        /// is selected. The level bar, buttons, model name, detail panels and skin panel then
        /// follow the chosen evolution.
        /// </summary>
        public void UpdateFishSetInfo(FishSet fishSetSet, int defaultSelectedEvolution)
        {
            IsShowingUnlockView = false;
            currFishSet = fishSetSet;
            SelectedEvolutionId = defaultSelectedEvolution;
            UpdateFishInfo(fishSetSet.FishType, 0, fishSetSet.ActiveSkinId, fishSetSet.Name);
            UpdateLevelAndBonusProcessBar(fishSetSet);
            UpdateEvolveButton(fishSetSet, defaultSelectedEvolution);
            UpdateFishModelName(fishSetSet, defaultSelectedEvolution);
            UpdateEvolveView(fishSetSet, defaultSelectedEvolution);
            UpdateFishSkinPanel();
        }

        /// <summary>
        /// Each tutorial step is answered by the view that owns its target control. Closing the
        /// popup is a forced click on CloseBtn, and states not listed here return null.
        /// </summary>
        public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
        {
            switch (state)
            {
                case LobbyTutorialState.CLOSE_FISHSETINFOPOPUP:
                    return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_CLICK, closePopupTutData, state,
                        CloseBtn);
                case LobbyTutorialState.TAP_START_HATCH:
                case LobbyTutorialState.TAP_SPEEDUP_HATCH:
                    return LockedView.GetLobbyTutorialAction(state);
                case LobbyTutorialState.TAP_CUSTOMIZE:
                    return fishIconView.GetLobbyTutorialAction(state);
                case LobbyTutorialState.INTRO_FISH_SKIN:
                case LobbyTutorialState.TAP_SKIN_ICON:
                    return fishSkinPanel.GetLobbyTutorialAction(state);
                default:
                    return null;
            }
        }

        private void UpdateFishSkinPanel()
        {
            fishSkinPanel.UpdateSkinPanelView(currFishSet);
        }
    }
}
