using System;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.GameOver
{
    // The panel under the results that shows the own fish's gains: level, exp bar and the bonus button; after a
    // tournament match, the tournament points and the places gained.
    public class PlayerStatsRewardView : MonoBehaviour
    {
        public event Action OnLeveledUpAnimationEvent;
        public event Action OnRequestBonusPopupEvent;
        public event Action<PlayerResultStats> OnStatsRewardViewUpdated;

        public Text levelText;
        public Text expText;
        public Text pointsText;
        public Text rankDiffText;
        public Image expBar;
        public Button bonusButton;
        public Transform hiddenPosition;
        public Transform shownPosition;

        private PlayerResultStats stats;

        private void Awake()
        {
            bonusButton.onClick.AddListener(() =>
            {
                if (OnRequestBonusPopupEvent != null)
                    OnRequestBonusPopupEvent();
            });
        }

        public void SetActive(bool flag)
        {
            gameObject.SetActive(flag);
        }

        public void SetInitPosition()
        {
            transform.localPosition = hiddenPosition.localPosition;
        }

        public void UpdateStats(PlayerResultStats playerStats)
        {
            stats = playerStats;
            levelText.text = playerStats.result.fishLvl.ToString();
            expText.text = string.Format("+{0}", Mathf.RoundToInt(playerStats.TotalExpGained));
            expBar.fillAmount = Mathf.Clamp01(playerStats.result.expBarPer);

            if (OnStatsRewardViewUpdated != null)
                OnStatsRewardViewUpdated(playerStats);
        }

        public void PlaySlideInAnimation()
        {
            var rankUp = stats != null && stats.HasRankUpInfo;
            pointsText.text = rankUp ? stats.TournamentPoints.ToString() : string.Empty;
            rankDiffText.text = rankUp ? string.Format("{0:+0;-0;+0}", -stats.RankDiff) : string.Empty;
            iTween.MoveTo(gameObject, iTween.Hash("position", shownPosition.localPosition, "islocal", true, "time", 0.5f,
                "oncomplete", new Action(OnSlideInCompleted)));
        }

        private void OnSlideInCompleted()
        {
            if (stats != null && stats.IsLeveledUp && OnLeveledUpAnimationEvent != null)
                OnLeveledUpAnimationEvent();
        }
    }
}
