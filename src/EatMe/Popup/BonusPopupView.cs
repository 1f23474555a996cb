/*
 * Shows fish bonus entries in a grid and reuses item views across calls. Views are created on
 * demand, kept in bonusItems, and hidden rather than destroyed when there are fewer entries. Awake
 * must run before DisplayBonusPopupView, since it creates the list and wires the close button.
 */
using System.Collections.Generic;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Util;
using EatMe.FishCollection;

namespace EatMe.Popup
{
    public class BonusPopupView : MonoBehaviour, IView
    {
        public event System.Action OnCloseClickedEvent;

        public Text Header;
        public Button CloseButton;
        public GameObject Grid;
        public BonusItemView BonusItemPrefab;
        private List<BonusItemView> bonusItems;

        public void DisplayBonusPopupView(FishBonusInfo[] items)
        {
            UpdateBonusItems(items);
        }

        private void Awake()
        {
            CloseButton.onClick.AddListener (OnCloseClicked);
            bonusItems = new List<BonusItemView> ();
            Header.text = LanguageManager.Instance.GetTextValue ("BonusHeader");
        }

        private void OnCloseClicked()
        {
            if (OnCloseClickedEvent != null)
                OnCloseClickedEvent ();
        }

        protected BonusItemView GetBonusItemView(int i)
        {
            // UpdateBonusItems asks for indices in order, so on a miss i always equals Count and
            // the new view lands at index i.
            if (i < bonusItems.Count) {
                return bonusItems [i];
            }
            var item = GameObjectUtil.InstantiatePrefabInChildren<BonusItemView> (Grid, BonusItemPrefab);
            bonusItems.Add (item);
            return item;
        }

        protected void UpdateBonusItems (FishBonusInfo[] items)
        {
            // Looping over the larger count hides leftover views. With 5 views and 3 items, views
            // 3 and 4 are deactivated; with 2 views and 4 items, two new views are created.
            int max = Mathf.Max (items.Length, bonusItems.Count);
            for (int i = 0; i < max; i++) {
                bool isShow = i < items.Length;
                var bonusItem = GetBonusItemView (i);
                bonusItem.gameObject.SetActive (isShow);
                if (isShow) {
                    bonusItem.UpdateBonusItem (items [i]);
                }
            }
        }
    }
}
