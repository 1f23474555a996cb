/*
 * Shows the rank list in a scrolling grid and keeps a docked copy of the local player's row at the
 * bottom. Awake instantiates that copy from the grid's prefab into the dock and marks it as a dock
 * item; whenever UpdateItem meets the player's data it fills both the grid row and the copy. Each
 * scroll change, and once at Start, compares the two rows' bottom edges to show or hide the copy.
 */
using System;
using EatMe.Util;
using Calleza.Packets;
using SmartLocalization;
using EatMe.Character;
using EatMe.Trophy;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using UnityEngine.UI;
using TMPro;
using EatMe.Tournament;

namespace EatMe.Leaderboard {
	public class LobbyLeaderboardRankPanelView : GridView<LobbyLeaderboardRankItemView, ITrophyLeadboardPlayerData> {

		public GameObject pooledGrid;

		public ScrollRect scrollView;

		public GameObject bottomPlayerDock;

		public Text rankText;

		public Text trophyText;

		public Text nameText;

		public Image tournamentTrophyIcon;

		public Image globalTrophyIcon;

		public event Action<long> OnRequestProfilePopupEvent;

		LobbyLeaderboardRankItemView bottomPlayerDockRankItem;

		LobbyLeaderboardRankItemView playerRankItemInGrid;

		float rankItemHeight;

		protected override void Awake() {
			base.Awake();
			scrollView.onValueChanged.AddListener(OnScrollViewValueChanged);
			bottomPlayerDockRankItem = GameObjectUtil.InstantiatePrefabInChildren<LobbyLeaderboardRankItemView>(bottomPlayerDock, prefab);
			rankItemHeight = (bottomPlayerDockRankItem.transform as RectTransform).rect.height;
			bottomPlayerDockRankItem.SetDockItem();
			Localization();
		}

		void Start() {
			// The argument is not used; this sets the dock's visibility before any scroll event
			// arrives.
			OnScrollViewValueChanged(Vector2.one);
		}

		void Localization() {
			nameText.text = LanguageManager.Instance.GetTextValue("Name");
			rankText.text = LanguageManager.Instance.GetTextValue("Rank");
			trophyText.text = LanguageManager.Instance.GetTextValue("Trophy");
		}

		public void SetRankItems(ITrophyLeadboardPlayerData[] arr) {
			UpdateGrid(arr);

		}

		public void SetTrophyIcon(ClientLeaderboardType type) {
			tournamentTrophyIcon.gameObject.SetActive(type == ClientLeaderboardType.TOURAMENT);
			globalTrophyIcon.gameObject.SetActive(type != ClientLeaderboardType.TOURAMENT);
		}

		protected override void RegisterEvents(LobbyLeaderboardRankItemView item) {
			item.OnRequestViewProfileEvent += OnRequestProfilePopup;
		}

		protected override void SetItemActive(LobbyLeaderboardRankItemView item, bool flag) {
			item.SetActive(flag);
			// Hidden rows move under pooledGrid and shown ones back under the grid, so only shown
			// rows remain children of the grid.
			item.transform.SetParent(flag ? grid.transform : pooledGrid.transform, false);
		}

		protected override void UpdateItem(LobbyLeaderboardRankItemView item, ITrophyLeadboardPlayerData data) {
			if (data.IsMyPlayer) {
				playerRankItemInGrid = item;
				bottomPlayerDockRankItem.UpdateItem(data);
			}
			item.UpdateItem(data);
		}

		void OnRequestProfilePopup(long playerId) {
			if (OnRequestProfilePopupEvent != null)
				OnRequestProfilePopupEvent(playerId);
		}

		void OnScrollViewValueChanged(Vector2 vec2) {
			// World y grows upward, so the copy appears only once the player's grid row has
			// scrolled below the dock's bottom edge; with no player row seen yet it stays hidden.
			bottomPlayerDockRankItem.SetActive(playerRankItemInGrid != null && playerRankItemInGrid.bottomWorldPos.y < bottomPlayerDockRankItem.bottomWorldPos.y);
		}
	}
}
