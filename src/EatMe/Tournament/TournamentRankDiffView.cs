/*
 * Shows a rank change as an arrow plus a number. Positive values show up and negative values show
 * down, each in its own color. Zero hides the arrow and shows "--" in the still color.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Tournament
{
    public class TournamentRankDiffView : MonoBehaviour
    {
        const string RANK_STILL_TEXT = "--";
        public Image arrowIcon;
        public TextMeshProUGUI rankDiffText;
        public Sprite rankUpSprite;
        public Sprite rankDownSprite;
        public Color rankUpColor;
        public Color rankDownColor;
        public Color rankStillColor;

        public void SetRankDiff(int rankDiff)
        {
            arrowIcon.gameObject.SetActive(rankDiff != 0);
            // At zero the down sprite is assigned, but the icon is already hidden.
            arrowIcon.sprite = rankDiff > 0 ? rankUpSprite : rankDownSprite;
            rankDiffText.color = rankDiff == 0 ? rankStillColor : (rankDiff > 0 ? rankUpColor : rankDownColor);
            // Sign is carried by the sprite and color, so the text is the magnitude; -3 shows "3".
            rankDiffText.text = (rankDiff == 0) ? RANK_STILL_TEXT : Mathf.Abs(rankDiff).ToString();
        }
    }
}
