/*
 * Presents the fish collection lobby page: a scrolling grid of fish sets, an evolution panel, a
 * top bar with an owned-evolutions counter, an info view and a skin panel that replaces the info
 * view. Awake subscribes to events from the child views, and the private handlers re-raise them as
 * this view's own public events, so a listener only needs to subscribe here. Data flows the other
 * way through the public Update and Set methods, which pass fish sets, selection and counts down
 * to the children. Tutorial requests are routed by state to whichever child owns the relevant
 * control.
 */
using EatMe.UI;
using EatMe.UI.Bubble;
using BranoVex.Util;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using EatMe.FishBowl;
using EatMe.Tutorial;
using EatMe.Util;
using Debug = BranoVex.Util.Debug;

namespace EatMe.FishCollection
{
    public class FishCollectionView : LobbyPage, IFishCollectionView, IGetLobbyTutorialAction, IView
    {
        /// <summary>
        /// Filled by UpdateTopBarEvolutionsCount with the collected count first and the total
        /// second.
        /// </summary>
        const string OWNED_VALUE_FORMAT = "{0} / {1}";

        /// <summary>
        /// Length of each half of a panel switch; SwichPanal waits exactly this long before
        /// swapping, so a full switch takes twice this, 0.5 seconds.
        /// </summary>
        const float SwitchPanelTimeInSec = 0.25f;

        /// <summary>
        /// The scrollview's grid transform, exposed so fish set items can be parented directly
        /// under the grid.
        /// </summary>
        public Transform FishSetParentTransform {
            get {
                return this.FishSetScrollview.myGrid.transform;
            }
        }

        public IFishSetInfoView FishSetInfoView {
            get {
                return fishSetInfoView;
            }
        }

        public FishSetScrollview FishSetScrollview;

        public FishSetInfoView fishSetInfoView;
        public FishSetInfoSkinPanelView fishSkinPanelView;
        public FishSetEvolvePanelView fishSetEvolvePanelView;

        public GameObject topBar;
        public Text TopBarOwnedText;
        public TextMeshProUGUI TopBarOwnedValue;

        public BubbleMsgViewData introBubbleData;

        public Button backBtn;

        public Transform ViewTransform { get { return this.transform; } }

        public event Action<int> OnUpdateSelectedFishEvent;
        public event Action<sbyte, sbyte> OnEvloveFishIconClickedEvent;
        public event Action<sbyte, sbyte> OnCollectEvloveFishClickedEvent;
        public event Action<sbyte, sbyte> OnRequestEquipSkinEvent;
        public event Action<sbyte, sbyte> OnRequestBuySkinEvent;

        public event Action OnCenterItemMoveTweenCompletedEvent;
        public event Action OnBackClickedEvent;

        /// <summary>
        /// The base Awake runs first so LobbyPage setup is done before the child wiring below.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            FishSetScrollview.OnCenterItemUpdatedEvent += OnUpdateSelectedFish;
            FishSetScrollview.OnCenterItemMoveTweenCompletedEvent += OnCenterItemMoveTweenCompleted;

            FishSetInfoView.OnCustomizeClickedEvent += OnRequestSwitchToSkinPanel;

            fishSkinPanelView.OnBackClickedEvent += OnRequestSwitchBackToFishSetInfoView;
            fishSkinPanelView.OnRequestEquipSkinEvent += OnRequestEquipSkin;
            fishSkinPanelView.OnRequestBuySkinEvent += OnRequestBuySkin;

            fishSetEvolvePanelView.OnEvloveFishIconClickedEvent += OnEvloveFishIconClicked;
            fishSetEvolvePanelView.OnCollectEvloveFishClickedEvent += OnCollectEvloveFishClicked;


            backBtn.onClick.AddListener(OnBackClicked);

            // The skin panel starts collapsed to zero width and inactive, which is the state
            // SwichPanal expects for the panel it is about to show.
            fishSkinPanelView.transform.localScale = new Vector3(0, 1, 1);
            fishSkinPanelView.gameObject.SetActive(false);

            // The label is localized once here; nothing in this class sets it again.
            TopBarOwnedText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("collection_owned");
        }

        public void InitializeFishSetsScrollview() {
            this.FishSetScrollview.InitScrollview();
        }

        /// <summary>
        /// Switches between grid mode (evolution panel, scrollview and top bar visible) and info
        /// mode (only the info view), so the two groups are never shown together.
        /// </summary>
        public void SetGridActive(bool active) {
            fishSetEvolvePanelView.gameObject.SetActive(active);
            this.FishSetScrollview.SetActive(active);
            topBar.SetActive(active);
            fishSetInfoView.gameObject.SetActive(!active);
        }

        public void SetSelectedFish(int fishId) {
            this.FishSetScrollview.SelectItemById(fishId);
        }

        /// <summary>
        /// True when fishId matches the scrollview's current center item; any id that is not
        /// centered, including an unknown one, gives false.
        /// </summary>
        public bool IsItemAlreadyCenter(int fishId) {
            return fishId == this.FishSetScrollview.CenterItemId;
        }

        public void SetParent(Transform parent)
        {
            // Passing false keeps the view's local position, rotation and scale under the new
            // parent instead of preserving its world placement.
            this.transform.SetParent(parent, false);
        }

        /// <summary>
        /// For example, 4 collected of 9 total shows "4 / 9".
        /// </summary>
        public void UpdateTopBarEvolutionsCount(int collectedEvolutions, int totalEvolutions)
        {
            TopBarOwnedValue.text = string.Format(OWNED_VALUE_FORMAT, collectedEvolutions, totalEvolutions);
        }

        /// <summary>
        /// Routes each tutorial state to the view that owns the control: intro states become a
        /// FORCE_INTRO action using this page's bubble data, and the rest are delegated to the info
        /// view, the evolution panel or the centered fish set view.
        /// </summary>
        public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
        {
            switch(state)
            {
                case LobbyTutorialState.SKIP_SPEEDUP_HATCH:
                case LobbyTutorialState.INTRO_FISH_COLLECTION_1:
                case LobbyTutorialState.INTRO_FISH_COLLECTION_2:
                case LobbyTutorialState.INTRO_FISH_COLLECTION_4:
                case LobbyTutorialState.INTRO_HATCH:
                    return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_INTRO, introBubbleData, state);
                case LobbyTutorialState.TAP_START_HATCH:
                case LobbyTutorialState.TAP_SPEEDUP_HATCH:
                case LobbyTutorialState.CLOSE_FISHSETINFOPOPUP:
                    return fishSetInfoView.GetLobbyTutorialAction(state);
                case LobbyTutorialState.TAP_FISH_SET:
                case LobbyTutorialState.INTRO_FISH_COLLECTION_3:
                    return fishSetEvolvePanelView.GetLobbyTutorialAction(state);
                case LobbyTutorialState.SELECT_FISH:
                    return FishSetScrollview.CenterFishSetView.GetLobbyTutorialAction(state);
                default:
                    // Unhandled states are logged and fall through to the null return, so callers
                    // must handle null.
                    Debug.LogFormat("FishCollectionView.GetLobbyTutorialAction | {0}", state);
                    break;
            }
            return null;
        }

        #region SCROLLVIEW

        /// <summary>
        /// Each forwarding handler checks for null first because raising an event with no
        /// subscribers would throw a NullReferenceException.
        /// </summary>
        void OnUpdateSelectedFish(int index) {
            if (OnUpdateSelectedFishEvent != null) {
                OnUpdateSelectedFishEvent(index);
            }
        }

        void OnCenterItemMoveTweenCompleted() {
            if (OnCenterItemMoveTweenCompletedEvent != null) {
                OnCenterItemMoveTweenCompletedEvent();
            }
        }

        public void UpdateEvolutionPanelView(FishSet fishSet) {
            fishSetEvolvePanelView.UpdateFishSet(fishSet);
        }
        

        /// <summary>
        /// Visibility is delegated to ShowPage from LobbyPage.
        /// </summary>
        public void SetActive(bool active) {
            ShowPage(active);
        }

        public void UpdateFishCardDatas(FishSet[] fishSets) {
            this.FishSetScrollview.UpdateScrollviewItems(fishSets);
        }

        #endregion

        #region SWITCH_TO_SKIN

        void OnRequestSwitchToSkinPanel() {
            StartCoroutine(SwichPanal(fishSetInfoView.gameObject, fishSkinPanelView.gameObject));
        }

        void OnRequestSwitchBackToFishSetInfoView() {
            StartCoroutine(SwichPanal(fishSkinPanelView.gameObject, fishSetInfoView.gameObject));
        }

        /// <summary>
        /// Collapses the hidden panel's x scale to 0, waits for that tween to finish, deactivates
        /// it, then activates the other panel and scales it back to 1 over the same duration.
        /// </summary>
        System.Collections.IEnumerator SwichPanal(GameObject hide, GameObject show) {
            iTween.ScaleTo(hide, iTween.Hash("x", 0, "time", SwitchPanelTimeInSec, "easetype", iTween.EaseType.easeInExpo));
            // The wait matches the tween time, so the panel is deactivated only after it has
            // visibly collapsed.
            yield return new WaitForSeconds(SwitchPanelTimeInSec);
            hide.gameObject.SetActive(false);

            // The panel is activated before its tween starts, so it grows from the zero width it
            // was left at.
            show.gameObject.SetActive(true);
            iTween.ScaleTo(show, iTween.Hash("x", 1, "time", SwitchPanelTimeInSec, "easetype", iTween.EaseType.easeOutExpo));
        }

        void OnRequestBuySkin(sbyte fishId, sbyte skinId) {
            if (OnRequestEquipSkinEvent != null) {
                OnRequestEquipSkinEvent(fishId, skinId);
            }
        }

        void OnRequestEquipSkin(sbyte fishId, sbyte skinId) {
            if (OnRequestBuySkinEvent != null) {
                OnRequestBuySkinEvent(fishId, skinId);
            }
        }

        #endregion

        void OnEvloveFishIconClicked(sbyte fishId, sbyte evolution) {
            if (OnEvloveFishIconClickedEvent != null) {
                OnEvloveFishIconClickedEvent(fishId, evolution);
            }
        }

        void OnCollectEvloveFishClicked(sbyte fishId, sbyte evolution) {
            if (OnCollectEvloveFishClickedEvent != null) {
                OnCollectEvloveFishClickedEvent(fishId, evolution);
            }
        }

        /// <summary>
        /// Re-raises the back button click, which Awake hooked with AddListener.
        /// </summary>
        void OnBackClicked()
        {
            if(OnBackClickedEvent != null)
            {
                OnBackClickedEvent();
            }
        }
    }
}
