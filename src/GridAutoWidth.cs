/*
 * Sets the width of a GridLayoutGroup's RectTransform to fit its children, optionally adding extra
 * padding. Start measures the available width and marks the component ready. That width comes from
 * the parent rect, or, without a RectTransform parent, from the canvas reference height times the
 * screen aspect ratio. UpdateWidth only logs a warning until then, and it can be called again
 * whenever the number of children changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridAutoWidth : MonoBehaviour
{
	public bool EnableEdgeItemInCenter;
	public float rectWidth => gridWidth;
	
	public float gridSpacing => myGrid.cellSize.x + myGrid.spacing.x;

	private CanvasScaler canvasScaler;
	private float canvasWidth;
	private float canvasHeight;
	private float screenRatio;
	private float gridWidth;

	private GridLayoutGroup myGrid;
	private RectTransform myRectTransform;
	private RectTransform parentRectTransform;

	private bool isInited = false;

	public RectTransform rectTransform => myRectTransform;

	private void Start()
	{
		screenRatio = (float)Screen.width / Screen.height;
		canvasScaler = GetComponentInParent<CanvasScaler>();
		// A parent that is a plain Transform also yields null here and takes the canvas-based
		// branch.
		parentRectTransform = transform.parent != null ? transform.parent as RectTransform : null;
		if (parentRectTransform == null)
		{
			canvasHeight = canvasScaler.referenceResolution.y;
			canvasWidth = canvasScaler.referenceResolution.y * screenRatio;
		}
		else
		{
			canvasHeight = parentRectTransform.rect.height;
			canvasWidth = parentRectTransform.rect.width;
		}
		
		myGrid = GetComponent<GridLayoutGroup>();
		myRectTransform = transform as RectTransform;
		isInited = true;
		UpdateWidth();
	}

	public void UpdateWidth()
	{
		if(isInited)
		{
			float amountOfItemsWidth = myGrid.cellSize.x * transform.childCount;
			// Spacing is counted once more than there are cells: 4 cells of 100 with spacing 10
			// give 400 + 50 = 450.
			float amountOfSpacingWidth = myGrid.spacing.x * (transform.childCount + 1);
			float expectedExtraEmptySpaceLength = EnableEdgeItemInCenter ? GetExtraEmptySpace() : 0;
			float desiredSizeFitContents = amountOfItemsWidth + amountOfSpacingWidth + expectedExtraEmptySpaceLength;
			gridWidth = desiredSizeFitContents;
			
			rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, gridWidth);
			// Turning the grid off and back on marks the layout dirty, so it is rebuilt for the
			// new width.
			myGrid.enabled = false;
			myGrid.enabled = true;
		}
		else
		{
			Debug.LogWarning($"Trying to UpdateWidth but it is not inited yet");
		}
	}
	
	private float GetExtraEmptySpace()
	{
		// Adds two widths' worth of whole cells: with a canvas width of 1000 and cell plus spacing
		// of 110, 9 cells fit, giving 9 × 110 × 2 = 1980.
		int amountOfItemFitInPage = Mathf.FloorToInt(canvasWidth / (myGrid.cellSize.x + myGrid.spacing.x));
		return amountOfItemFitInPage * (myGrid.cellSize.x + myGrid.spacing.x) * 2;
	}
}
