using System;
using EatMe.Character;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.GameOver
{
    // One player card in the scrolling match results.
    public class ResultContentView : MonoBehaviour
    {
        private const float ITEM_SPACING = 225f;

        public Text positionText;
        public Text nameText;
        public Text killsText;
        public Text foodText;
        public FishIcon fishIcon;
        public Button selectButton;
        public Button profileButton;
        public GameObject highlight;

        private int index;
        private PlayerResultStats stats;
        private Action<int> updatePosition;
        private PlayerStatsRewardView statsView;
        private Action<long> requestProfile;

        public bool IsUsed { get; private set; }

        private void Awake()
        {
            selectButton.onClick.AddListener(() =>
            {
                if (updatePosition != null)
                    updatePosition(index);
            });
            profileButton.onClick.AddListener(() =>
            {
                if (requestProfile != null && stats != null && !stats.result.isBot)
                    requestProfile(stats.result.ownerId);
            });
        }

        public void RegisterListeners(Action<int> onUpdatePosition, PlayerStatsRewardView playerStatsView, Action<long> onRequestProfile)
        {
            updatePosition = onUpdatePosition;
            statsView = playerStatsView;
            requestProfile = onRequestProfile;
        }

        public void DeregisterListeners()
        {
            updatePosition = null;
            statsView = null;
            requestProfile = null;
            IsUsed = false;
            gameObject.SetActive(false);
        }

        public void SetParameters(int position, PlayerResultStats playerStats)
        {
            index = position;
            stats = playerStats;
            IsUsed = true;
            gameObject.SetActive(true);
            positionText.text = (position + 1).ToString();
            if (playerStats == null)
                return;

            nameText.text = playerStats.Name;
            killsText.text = playerStats.result.points.ToString();
            foodText.text = playerStats.result.foodCount.ToString();
            fishIcon.SetFish((FishType)playerStats.result.fishType, playerStats.result.hightestEvolution, playerStats.result.fishSkinId);
        }

        public void OnPositionChanged(int position)
        {
            highlight.SetActive(position == index);
        }

        public void OnDistanceUpdated(int distance)
        {
            transform.localScale = Vector3.one * Mathf.Lerp(1f, 0.8f, distance / ITEM_SPACING);
        }

        public void PlayFishAnimation()
        {
            if (stats != null)
                fishIcon.PlayEatAnimation();
        }

        public void PlayStatsAnimation()
        {
            if (statsView != null && stats != null)
                statsView.UpdateStats(stats);
        }
    }
}
