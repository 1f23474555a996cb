/*
 * Shows one fish set's skins as a selectable option list next to a details area, and relays the
 * player's buy, equip and back requests to whoever subscribes to this panel's events. A skin
 * selection can come from the option view or from the FishCollectionService event, and both go
 * through OnSelectSkin, which refreshes the two subviews together. UpdateSkinPanelView stores the
 * fish set that those later selections read, so it has to run before any selection arrives.
 */
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using BranoVex.Util;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.FishCollection
{
    public class FishSetInfoSkinPanelView : MonoBehaviour, IGetLobbyTutorialAction
    {

        public FishSetInfoSkinPanelOptionView skinOptionView;
        public FishSetInfoSkinPanelDetailsView skinDetailsView;
        public Button backButton;
        public Text fishName;

        public BubbleMsgViewData bubbleData;

        public event Action OnBackClickedEvent;
        public event Action<sbyte, sbyte> OnRequestEquipSkinEvent;
        public event Action<sbyte, sbyte> OnRequestBuySkinEvent;

        /// <summary>
        /// Set by UpdateSkinPanelView and read on every selection to look up skin info and the
        /// active skin id.
        /// </summary>
        FishSet fishSet;

        private void Awake()
        {
            skinOptionView.OnSelectSkinEvent += OnSelectSkin;
            Singleton<FishCollectionService>.Instance.OnSelectedSkinEvent += OnServiceSelectedSkin;
            backButton.onClick.AddListener(OnBackClicked);
            skinDetailsView.OnBuySkinClickedEvent += OnRequestBuySkin;
            skinDetailsView.OnEquipSkinClickedEvent += OnRequestEquipSkin;
        }

        private void OnDestroy()
        {
            // Only the service subscription is removed here, because the service singleton can
            // outlive this panel and would otherwise call into a destroyed view.
            Singleton<FishCollectionService>.Instance.OnSelectedSkinEvent -= OnServiceSelectedSkin;
        }

        /// <summary>
        /// The fish id from the service is dropped, so the skin id is resolved against whichever
        /// fish set is currently shown.
        /// </summary>
        private void OnServiceSelectedSkin(sbyte fishId, sbyte skinId)
        {
            OnSelectSkin(skinId);
        }

        private void OnBackClicked()
        {
            if (OnBackClickedEvent != null) OnBackClickedEvent();
        }

        private void OnRequestEquipSkin(sbyte fishId, sbyte skinId)
        {
            if (OnRequestEquipSkinEvent != null) OnRequestEquipSkinEvent(fishId, skinId);
        }

        private void OnRequestBuySkin(sbyte fishId, sbyte skinId)
        {
            if (OnRequestBuySkinEvent != null) OnRequestBuySkinEvent(fishId, skinId);
        }

        /// <summary>
        /// The option view marks the chosen skin, and the details view gets that skin's info plus
        /// the active skin id so it can compare what is selected with what is equipped.
        /// </summary>
        private void OnSelectSkin(sbyte skinId)
        {
            skinOptionView.UpdateSelectedSkin(skinId);
            skinDetailsView.UpdateSelectedSkin(fishSet.GetFishSkinInfo(skinId), fishSet.ActiveSkinId);
        }

        /// <summary>
        /// Resets the panel for a new fish set: the name, the whole skin list with the active skin
        /// marked, and the evolutions shown with the active skin's details.
        /// </summary>
        public void UpdateSkinPanelView(FishSet fishSet)
        {
            this.fishSet = fishSet;
            fishName.text = fishSet.Name;
            skinOptionView.UpdateFishSkins(fishSet.AvailableSkins.ToArray(), fishSet.ActiveSkinId);
            skinDetailsView.UpdateFishEvolutionSkin(fishSet.Evolutions, fishSet.GetFishSkinInfo(fishSet.ActiveSkinId), fishSet.ActiveSkinId);
        }
        
        /// <summary>
        /// The intro step is anchored on this panel's transform, the skin tap step is handed to the
        /// option view, and any other state returns null to mean this panel takes no part.
        /// </summary>
        public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
        {
            switch (state)
            {
                case LobbyTutorialState.INTRO_FISH_SKIN:
                    return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_INTRO, bubbleData, state, null, transform);
                case LobbyTutorialState.TAP_SKIN_ICON:
                    return skinOptionView.GetLobbyTutorialAction(state);
                default:
                    return null;
            }
        }
    }
}
