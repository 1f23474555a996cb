/*
 * Once the first frame has ended, sets the grid's cell width to the given RectTransform's current
 * width and keeps the cell height. Waiting until then lets layout size the rect first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StretchGridCellWidth : MonoBehaviour {
    public GridLayoutGroup Grid;
    public RectTransform rectTransform;

    // Use this for initialization
    void Start () {
        StartCoroutine(UpdateCellSize());
    }

    IEnumerator UpdateCellSize () {
        yield return new WaitForEndOfFrame();
        Grid.cellSize = new Vector2(rectTransform.rect.width, Grid.cellSize.y);

    }
}
