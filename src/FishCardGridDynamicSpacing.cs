/*
 * On wide screens, recomputes the grid's horizontal spacing so that whole cells fit the rect with
 * even gaps, including one at each edge.
 */
using UnityEngine;
using UnityEngine.UI;

public class FishCardGridDynamicSpacing : MonoBehaviour
{
    public GridLayoutGroup Grid;

    public RectTransform rectTransform;

    public float defaultWidthOffset = -25f;

	void Start ()
    {
        // A ratio above 1.4 covers 16:9 (about 1.78) but not 4:3 (about 1.33); narrower screens
        // keep the grid's existing spacing.
        float aspectRatio = (float)Screen.width / (float)Screen.height;

        //offset for 16:9
        if(aspectRatio > 1.4f)
        {
            Vector2 sizeWithOffset = Grid.cellSize + new Vector2(defaultWidthOffset, 0);
            float numOfRow = Mathf.Floor(GetNumOfRow(rectTransform.rect.width, sizeWithOffset.x));
            // Gaps between cells plus one at each edge. Example: width 1000, cell 200 and offset
            // -25 give 175-wide slots, so 5 cells and 6 gaps; floor(125/6) is 20, so spacing x
            // becomes -5.
            float numOfSpace = numOfRow - 1 + 2;
            float dynamicOffsetWidth = Mathf.Floor((rectTransform.rect.width - sizeWithOffset.x * numOfRow) / numOfSpace);

            Vector2 dynamicOffset = new Vector2(defaultWidthOffset + dynamicOffsetWidth, 0);
            Vector2 newSizeWithOffset = Grid.cellSize + dynamicOffset;
            Grid.spacing = dynamicOffset;
        }
	}

    private float GetNumOfRow(float totalWidth, float itemWidthWithSpacing)
    {
        return totalWidth / itemWidthWithSpacing;
    }
}
