/*
 * Lays out fish statistics as a grid of row items, sets a localized header, and turns clicks on
 * the close button into a close-request event.
 */
using BranoVex.Util;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.FishCollection
{
    public class FishInfoPopupView : GridView<FishInfoItemView, FishStatisticsItem>, IView
    {
        public Text header;
        public Button closeBtn;
        public event Action OnRequestCloseEvent;

        protected override void Awake() {
            base.Awake();
            closeBtn.onClick.AddListener(OnRequestClose);

            // The header text is read only once, in Awake, using the localization key
            // "Statistics".
            header.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Statistics");
        }

        private void OnRequestClose() {
            // The null check skips raising the event when nothing has subscribed.
            if (OnRequestCloseEvent != null) {
                OnRequestCloseEvent();
            }
        }

        public void DisplayFishInfoView(FishStatisticsItem[] datas) {
            UpdateGrid(datas);
        }

        protected override void UpdateItem(FishInfoItemView item, FishStatisticsItem data) {
            item.SetItemInfo(data);
        }
    }
}
