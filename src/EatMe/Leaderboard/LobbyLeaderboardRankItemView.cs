/*
 * One leaderboard row showing rank, trophies, name, a badge and either stars or a rank change.
 * UpdateItem colors the row by whether it is the local player's, then fills the texts and toggles
 * the sub-views; SetDockItem makes the row show the rank change instead of stars. Player rows get
 * a bottom marker whose world position the rank panel compares when deciding whether to show its
 * docked copy.
 */
using System;
using EatMe.Character;
using EatMe.Trophy;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using EatMe.Tournament;

namespace EatMe.Leaderboard {
	
	public class LobbyLeaderboardRankItemView : MonoBehaviour {

		public CanvasGroup canvasGroup;

		public Image background;

		public Image badgeIcon;

		public Image trophyIcon;

		public TextMeshProUGUI rankText;

		public TextMeshProUGUI trophyText;

		public Text nameText;

		public Button rankItemBtn;

		public TournamentStarsView starsView;

		public TournamentRankDiffView rankDiffView;

		public Color[] bgColors;

		public Color playerBGColor;

		public Color defaultTextColor;

		public Color playerTextColor;

		public event Action<long> OnRequestViewProfileEvent;

		Transform bottomTrm;

		public Vector3 bottomWorldPos {
			// Falls back to the row's own position when no marker exists, as for rows never
			// initialized as the player.
			get { return bottomTrm == null ? transform.position : bottomTrm.position; }
		}

		long playerId;

		bool isDockItem;

		protected virtual void Awake() {
			if (rankItemBtn != null)
				rankItemBtn.onClick.AddListener(OnClicked);
		}

		protected virtual void OnClicked() {
			if (OnRequestViewProfileEvent != null)
				OnRequestViewProfileEvent(playerId);
		}
		protected virtual void InitBottomTransform() {
			if (bottomTrm == null) {
				bottomTrm = new GameObject("bottom").transform;
				bottomTrm.SetParent(transform, false);
				// Half the rect height downward puts the marker at the bottom edge for a centered
				// pivot; a 100-high row places it 50 units below.
				bottomTrm.transform.localPosition = Vector3.down * (transform as RectTransform).rect.height / 2f;
			}
		}

		protected virtual void Init(bool isPlayer) {
			InitRankItemColors(isPlayer);
			if (isPlayer)
				InitBottomTransform();
		}

		protected virtual void InitRankItemColors(bool isPlayer) {
			// Non-player rows alternate bgColors by sibling index, while the player row always
			// uses playerBGColor.
			background.color = isPlayer ? playerBGColor : bgColors[transform.GetSiblingIndex() % 2];
			var texts = new MaskableGraphic[] { nameText, trophyText, rankText };
			var color = isPlayer ? playerTextColor : defaultTextColor;
			foreach (var text in texts)
				text.color = color;

		}

		protected virtual void SetBadgeIconEnable(bool isEnable) {
			badgeIcon.enabled = isEnable;
		}

		protected virtual void SetStarView(bool show, int star) {
			starsView.gameObject.SetActive(show);
			starsView.SetStars(star);
		}

		protected virtual void SetRankDiff(bool show, int rankDiff) {
			if(rankDiffView != null) {
				rankDiffView.gameObject.SetActive(show);
				rankDiffView.SetRankDiff(rankDiff);
			}
		}

		public void SetDockItem() {
			this.isDockItem = true;
		}

		public void UpdateItem(ITrophyLeadboardPlayerData itemData) {
			Init(itemData.IsMyPlayer);
			rankText.text = itemData.Rank.ToString();
			trophyText.text = itemData.Trophy.ToString();
			nameText.text = itemData.PlayerName;
			this.playerId = itemData.PlayerId;

			SetBadgeIconEnable(itemData.ShowBadge);
			// Stars appear only in grid rows and the rank change only in the dock row, each only
			// when ShowStars is set.
			SetStarView(itemData.ShowStars && !isDockItem, itemData.Stars);
			SetRankDiff(itemData.ShowStars && isDockItem, itemData.RankDiff);
		}

		public void SetActive(bool flag) {
			// Alpha 0 with blocked raycasts and no interaction hides the row while its GameObject
			// stays active.
			canvasGroup.alpha = flag ? 1 : 0;
			canvasGroup.blocksRaycasts = flag;
			canvasGroup.interactable = flag;
		}
	}
	
}
