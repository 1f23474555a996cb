/*
 * Shows a scrolling, centered grid of tournament fish and drives the two battle buttons from the
 * centered fish's state. UpdateFishPanelView stores the tier, stars and preferred fish, then
 * rebuilds the grid. Once the grid and scroll view refresh, the preferred fish is selected at end
 * of frame. Centering, clicking, or a centered item's cooldown ending all rerun OnSelectedItem,
 * which reads that item's ownership, cooldown and ticket state. The battle buttons raise events
 * carrying the selected fish's id.
 */
using System;
using EatMe.FishCollection;
using EatMe.GameData;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Tournament
{
    public class TournamentsFishPanelView : GridView<TournamentFishItemView, FishSet>
    {
        const string TIER_TITLE_KEY_FORMAT = "tournament_tier_{0}";
        public CenterScrollview centerScrollview;
        public Button battleBtn;
        public Button battleNowBtn;

        public Text battleText;
        public Text battleNowText;
        public TMPro.TextMeshProUGUI battleNowCostText;

        public Image buttonNowBlockMask;

        public Text tierTitle;
        public Image tierIcon;
        public TournamentStarsView starView;

        public event Action<sbyte> OnRequestBattleEvent;
        public event Action<sbyte> OnRequestBattleNowEvent;

        /// <summary>
        /// Last item made current by OnSelectedItem; both battle handlers send its fishId.
        /// </summary>
        TournamentFishItemView selectedItem;
        TournamentTier tierType;
        int stars;

        string battleString;
        string lockedString;

        /// <summary>
        /// Preferred fish stored by UpdateFishPanelView and selected after the grid rebuild
        /// completes.
        /// </summary>
        sbyte selectedFishId;

        protected override void Awake()
        {
            base.Awake();

            battleBtn.onClick.AddListener(OnRequestBattle);
            battleNowBtn.onClick.AddListener(OnRequestBattleNow);
            // Centering an item by scrolling reruns the selection logic for that index.
            centerScrollview.OnCenterItemUpdatedEvent += OnSelectedItem;

            battleString = SmartLocalization.LanguageManager.Instance.GetTextValue("tournament_battle");
            lockedString = "Locked";
            battleNowText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("tournament_battle_now");
        }

        void OnRequestBattle()
        {
            if ( OnRequestBattleEvent != null )
            {
                OnRequestBattleEvent(selectedItem.fishId);
            }
        }

        void OnRequestBattleNow()
        {
            if ( OnRequestBattleNowEvent != null )
            {
                OnRequestBattleNowEvent(selectedItem.fishId);
            }
        }

        void OnCooldownCompleted(int index)
        {
            // Only the centered item's cooldown ending refreshes the buttons, since only it is
            // shown.
            if ( centerScrollview.CenterItemIndex == index ){
                OnSelectedItem(index);
            }
        }

        void OnRequestSelectItem(int index)
        {
            // Scrolls to the clicked item and refreshes immediately instead of waiting for a
            // center event.
            centerScrollview.SelectItem(index);
            selectedItem = list[index];
            OnSelectedItem(index);
        }

        void OnSelectedItem(int index)
        {
            selectedItem = list[index];

            UnityEngine.Debug.Log("Is cooling down " + selectedItem.isCoolingDown);
            var requestBattleNowActive = selectedItem.isCoolingDown && selectedItem.hasEnoughTicketToSkipCooldown;

            // The normal battle button appears only outside cooldown and is clickable only for an
            // owned fish. During cooldown the battle-now button takes its place.
            battleBtn.gameObject.SetActive(!selectedItem.isCoolingDown);
            battleBtn.interactable = selectedItem.isOwned;
            battleText.text = selectedItem.isOwned ? battleString : lockedString;

            // The mask appears exactly when battle-now is shown but not interactable: cooling down
            // without enough tickets to skip.
            buttonNowBlockMask.gameObject.SetActive(selectedItem.isCoolingDown && !selectedItem.hasEnoughTicketToSkipCooldown);
            battleNowBtn.gameObject.SetActive(selectedItem.isCoolingDown);
            battleNowBtn.interactable = requestBattleNowActive;
            battleNowCostText.text = selectedItem.skipCooldownCost.ToString();

            tierIcon.sprite = GetTierSprite(tierType);
            // The tier value's string form completes the key format.
            tierTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format(TIER_TITLE_KEY_FORMAT, tierType));
            starView.SetStars(stars);
        }

        Sprite GetTierSprite(TournamentTier tierType)
        {
            return BranoVex.Util.Singleton<ResourcesService>.Instance.GetTierIcon(tierType);
        }

        protected override void RegisterEvents(TournamentFishItemView item)
        {
            item.OnItemClickedEvent += OnRequestSelectItem;
            item.OnCooldownCompletedEvent += OnCooldownCompleted;

            // Each item also listens for center changes through its own OnCentered handler.
            centerScrollview.OnCenterItemUpdatedEvent += item.OnCentered;
        }

        protected override void UpdateItem(TournamentFishItemView item, FishSet data)
        {
            // Cost and ticket sufficiency are read once per item while building, so all items get
            // the same values for that rebuild.
            var cooldownCost = MonoSingleton<EatMe.Config.ConfigService>.Instance.GetConfigInt(EatMe.Config.ConfigNames.TOURNAMENT_COOLDOWN_COST);
            // Items receive the player's stored tier, not the tierType passed to
            // UpdateFishPanelView.
            item.SetFishData(data, GameDataContainer.PlayerData.TournamentTier, cooldownCost, Singleton<PlayerGameDataService>.Instance.EnoughTickets(cooldownCost));
        }

        public void UpdateFishPanelView(TournamentTier tierType, int star, sbyte selectedFishId, FishSet[] fishSets)
        {
            this.tierType = tierType;
            stars = star;
            this.selectedFishId = selectedFishId;
            UpdateGrid(fishSets);
        }

        protected override void OnUpdateGridCompleted()
        {
            centerScrollview.UpdateGrid();
            // Selection waits until end of frame, after the scroll view refresh. The lambda reads
            // the field when it runs.
            MonoSingleton<BranoVex.Util.TaskManager.UnityTaskManager>.Instance.StartWaitForEndOfFrame( () => { SelectDefaultItem(selectedFishId); } );
        }

        private void SelectDefaultItem(sbyte selectedFishId)
        {
            OnRequestSelectItem ( list.FindIndex(view=> view.fishId == selectedFishId ) );
        }
    }
}
