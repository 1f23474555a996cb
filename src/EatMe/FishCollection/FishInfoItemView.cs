/*
 * Fills one statistics row with its name and value, and shades every other row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.FishCollection
{
    public class FishInfoItemView : MonoBehaviour
    {
        public Image background;
        public Text title;
        public Text value;

        Color color;

        void Awake() {
            color = background.color;
        }

        public void SetItemInfo(FishStatisticsItem info) {
            // Sibling index 0 gives alpha 1 and index 1 gives alpha 0, so the rows alternate
            // between shaded and clear.
            color.a = (transform.GetSiblingIndex() + 1) % 2;
            background.color = color;
            title.text = info.Name;
            value.text = info.Statistics;
        }
    }
}
