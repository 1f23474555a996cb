/*
 * Shows the details of one selected fish skin, with its name, description, diamond cost and either
 * a buy or an equip button, next to a grid of the fish's evolutions drawn in that skin.
 * UpdateFishEvolutionSkin stores the evolution infos and then calls UpdateSelectedSkin, which
 * stores the skin and redraws everything. The buttons raise events with the stored skin's fish
 * type and skin id.
 */
using EatMe.GameData;
using EatMe.UI;
using Calleza.Packets;
using SmartLocalization;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.FishCollection
{
    public class FishSetInfoSkinPanelDetailsView : GridView<FishIcon, SM_FISH_EVOLUTION_INFO>
    {
        private const string BUY_SKIN_COST_FORMAT = @"{0}<sprite={1}>";

        public Text skinNameText;
        public Text skinDescText;
        public Button equipBtn;
        public Button buyBtn;
        public Text EquipText;
        public Text BuyText;
        public TextMeshProUGUI costText;
        public CurrencyType buySkinCurrency;

        private FishSkinInfo skinInfo;
        private SM_FISH_EVOLUTION_INFO[] evolutionInfos;


        public event Action<sbyte, sbyte> OnEquipSkinClickedEvent;
        public event Action<sbyte, sbyte> OnBuySkinClickedEvent;

        protected override void Awake()
        {
            base.Awake();
            equipBtn.onClick.AddListener(OnEquipClicked);
            buyBtn.onClick.AddListener(OnBuyClicked);
        }
        private void Localization()
        {
            EquipText.text = LanguageManager.Instance.GetTextValue("Equip");
            BuyText.text = LanguageManager.Instance.GetTextValue("BuyNow");
        }
        private void OnEquipClicked()
        {
            // Reads the skin that UpdateSelectedSkin stored, so that method must run before a
            // click is handled.
            if (OnEquipSkinClickedEvent != null) OnEquipSkinClickedEvent((sbyte)skinInfo.fishType, skinInfo.skinId);
        }

        private void OnBuyClicked()
        {
            if (OnBuySkinClickedEvent != null) OnBuySkinClickedEvent((sbyte)skinInfo.fishType, skinInfo.skinId);
        }

        public void UpdateSelectedSkin(FishSkinInfo skinInfo, sbyte activeSkinId)
        {
            this.skinInfo = skinInfo;
            buyBtn.gameObject.SetActive(!skinInfo.Owned);
            // Buy shows for a skin that isn't owned. Equip shows only for an owned skin that isn't
            // active, so an owned, active skin shows neither button.
            equipBtn.gameObject.SetActive(skinInfo.Owned && !(skinInfo.skinId == activeSkinId));
            skinNameText.text = skinInfo.Name;
            skinDescText.text = skinInfo.Desc;
            // The currency is reset to DIAMOND on every call, which replaces any value set on the
            // field.
            buySkinCurrency = CurrencyType.DIAMOND;
            costText.text = string.Format(BUY_SKIN_COST_FORMAT, skinInfo.Cost, (int)buySkinCurrency);
            // The cost turns red when the premium currency balance can't cover it.
            costText.color = PlayerGameDataService.Instance.EnoughPremiumCurrency(skinInfo.Cost) ? Color.white : Color.red;
            // Redraws the evolutions last stored by UpdateFishEvolutionSkin, so picking another
            // skin shows the same stages in the new skin.
            base.UpdateGrid(evolutionInfos);
        }

        public void UpdateFishEvolutionSkin(SM_FISH_EVOLUTION_INFO[] infos, FishSkinInfo skinInfo, sbyte activeSkinId)
        {
            evolutionInfos = infos;
            UpdateSelectedSkin(skinInfo, activeSkinId);
        }

        protected override void UpdateItem(FishIcon item, SM_FISH_EVOLUTION_INFO data)
        {
            // Each icon is set to 1.5 times normal scale whenever it is updated.
            item.transform.localScale = Vector3.one * 1.5f;
            item.SetFish(data.FishType, data.evolution, skinInfo.skinId);
        }
    }
}
