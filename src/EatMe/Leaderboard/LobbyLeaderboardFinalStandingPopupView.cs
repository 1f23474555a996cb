/*
 * Shows final leaderboard standings in a popup: the first three entries fill dedicated top-3 views
 * and the rest go to the inherited grid, whose items are moved between the visible grid and a
 * pool. When an entry belongs to the local player, the view that displays it is remembered and the
 * same data is copied into a separate item docked at the bottom. Scroll changes show the dock only
 * while that remembered view lies below it. ShowLeaderboard fills the views and then runs the
 * scroll check once, so the dock is correct before the user scrolls. Profile requests from the
 * top-3 views, and from any item passed to RegisterEvents, are forwarded through
 * OnRequestProfilePopupEvent.
 */
using System;
using System.Linq;
using EatMe.Scripts.Util;
using EatMe.Trophy;
using BranoVex.Util;
using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Calleza.Enums;

namespace EatMe.Leaderboard
{
    public class LobbyLeaderboardFinalStandingPopupView : GridView<LobbyLeaderboardRankItemView, ITrophyLeadboardPlayerData>, IView
    {
        public GameObject pooledGrid;
        public ScrollRect scrollView;
        public GameObject bottomPlayerDock;
        public Text rankText;
        public Text trophyText;
        public Text nameText;
        public Text finalStandingText;
        
        public Button closeBtn;
        
        public LobbyLeaderboardRankItemTop3View[] top3RankItems;

        public event Action OnCloseClickedEvent;
        public event Action<Int64> OnRequestProfilePopupEvent;
        private LobbyLeaderboardRankItemView bottomPlayerDockRankItem;
        private LobbyLeaderboardRankItemView playerRankItemInGrid;
        private float rankItemHeight; 
        protected override void Awake()
        {
            base.Awake();

            closeBtn.onClick.AddListener(OnCloseClicked);
            scrollView.onValueChanged.AddListener(OnScrollViewValueChanged);

            // The dock gets its own instance of the grid's item prefab, so it looks like a grid
            // row but is never placed in the grid or the pool.
            this.bottomPlayerDockRankItem = GameObjectUtil.InstantiatePrefabInChildren<LobbyLeaderboardRankItemView>(bottomPlayerDock, prefab);
            rankItemHeight = (this.bottomPlayerDockRankItem.transform as RectTransform).rect.height;

            Localization();

            foreach (var rankItem in top3RankItems)
            {
                RegisterEvents(rankItem);
            }
        }

        private void OnCloseClicked()
        {
            if (OnCloseClickedEvent != null) OnCloseClickedEvent();
        }

        private void OnRequestProfilePopup(Int64 playerId)
        {
            if (OnRequestProfilePopupEvent != null) OnRequestProfilePopupEvent(playerId);
        }

        private void Localization()
        {
            nameText.text = LanguageManager.Instance.GetTextValue("Name");
            rankText.text = LanguageManager.Instance.GetTextValue("Rank");
            trophyText.text = LanguageManager.Instance.GetTextValue("Trophy");
            finalStandingText.text = LanguageManager.Instance.GetTextValue("FinalStanding");
        }

        public void ShowLeaderboard(ITrophyLeadboardPlayerData[] items)
        {
            UpdateGrid(items);
            // The vector is ignored by the handler; the call only runs the dock-visibility check
            // for the freshly filled grid.
            OnScrollViewValueChanged(Vector2.zero);
        }

        protected override void RegisterEvents(LobbyLeaderboardRankItemView item)
        {
            item.OnRequestViewProfileEvent += OnRequestProfilePopup;
        }

        protected override void UpdateGrid(ITrophyLeadboardPlayerData[] arr)
        {
            
            for (int i = 0; i < top3RankItems.Length; i++)
            {
                // Top-3 views without data are hidden, so with two entries the third view is
                // deactivated.
                var hasItem = i < arr.Length;
                top3RankItems[i].gameObject.SetActive(hasItem);
                if (hasItem)
                {
                    UpdateItem(top3RankItems[i], arr[i]);
                }
            }

            var otherItems = arr.ToList();
            // Mathf.Min keeps RemoveRange valid for short lists: with two entries lenOfTop is 2
            // and the grid receives an empty array.
            var lenOfTop = Mathf.Min(3, otherItems.Count);
            otherItems.RemoveRange(0, lenOfTop);
            
            base.UpdateGrid(otherItems.ToArray());
        }

        protected override void SetItemActive(LobbyLeaderboardRankItemView item, bool flag)
        {
            item.SetActive(flag);
            // Active items sit under the grid and inactive ones under pooledGrid; passing false
            // keeps their local layout values instead of their world position.
            item.transform.SetParent(flag ? this.grid.transform : this.pooledGrid.transform, false);
        }
        
        protected override void UpdateItem(LobbyLeaderboardRankItemView item, ITrophyLeadboardPlayerData data)
        {
            // This also runs for the top-3 views, so if the local player is in the top three, the
            // remembered view is one of those.
            if (data.IsMyPlayer)
            {
                playerRankItemInGrid = item;
                bottomPlayerDockRankItem.UpdateItem(data);
            }
            
            item.UpdateItem(data);
        }

        private void OnScrollViewValueChanged(Vector2 vec2)
        {
            if (playerRankItemInGrid != null)
            {
                // Unity world y grows upward, so the dock appears when the player's row has
                // scrolled below the dock's bottom edge.
                bottomPlayerDockRankItem.SetActive(playerRankItemInGrid.bottomWorldPos.y < bottomPlayerDockRankItem.bottomWorldPos.y);
            }
        }
    }
}
