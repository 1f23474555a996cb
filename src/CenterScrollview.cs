/*
 * Snaps a horizontal ScrollRect so that one child of the grid rests at the grid's horizontal
 * center, using an iTween move on the grid. Pointer down stops scroll velocity and any running
 * tween. On release, or in Update once a fast fling slows with the mouse up, the child nearest the
 * center is chosen and tweened into place. While the fling speed is above 50, the selected index
 * follows the nearest child live. The moving flag links OnPointerUp, Update and StopMovement, and
 * the two events report selection changes and tween completion.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class CenterScrollview : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	public event Action<int> OnCenterItemUpdatedEvent;
	public event Action OnCenterItemMoveTweenCompletedEvent;

	public GridAutoWidth myGrid;
	public ScrollRect scrollRect;
	
	private iTween moveTween;
	private bool moving;
	private int prevItemIndex = -1;
	private int selectedItemIndex = -1;
	
	public int CenterItemIndex { get { return selectedItemIndex;  } }
	public Transform CenterItem { get { return myGrid.transform.GetChild (CenterItemIndex); } }

	int maxIndex { get { return myGrid.transform.childCount - 1; } }

    public void SelectItem(int index)
    {
        MoveItemToCenter(index);
    }

	public void SelectPrevItem() {
		MoveItemToCenter (Mathf.Max (selectedItemIndex - 1, 0));
	}
	
	public void SelectNextItem() {
		MoveItemToCenter (Mathf.Min (selectedItemIndex + 1, maxIndex));
	}

    public void UpdateGrid()
    {
        myGrid.UpdateWidth();
    }

	public void OnPointerDown(PointerEventData eventData) {
		StopMovement ();
	}

	public void OnPointerUp(PointerEventData eventData) {
		// The threshold matches Update's, so a fast release is left to Update to snap once the
		// fling slows.
		moving = scrollRect.velocity.magnitude > 50;
		if (!moving) {
            MoveItemToCenter(GetNearestIndexByGridPosition());
		}
	}

	protected void StopMovement() {
		scrollRect.velocity = Vector2.zero;
		if (moveTween != null) {
			DestroyImmediate (moveTween);
		}
		moving = false;
	}
	
	protected void MoveItemToCenter(int index) {
		// The index is set before the tween starts, so listeners get the target index right away
		// rather than on arrival.
		UpdateSelectedIndex (index);
		// Clears leftover ScrollRect inertia and destroys any earlier tween, so the two cannot
		// pull the grid against this move.
		StopMovement ();
		RectTransform item = myGrid.transform.GetChild (index) as RectTransform;
		// This is the local grid x that puts the item at half the width. For example, with
		// rectWidth 800 and the item at x 300, the grid goes to 100, so the item lands at 400.
		float gridPos = myGrid.rectWidth / 2 - item.anchoredPosition.x;
		moveTween = iTween.MoveTo (myGrid.gameObject, iTween.Hash (
			"islocal", true, 
			"x", gridPos,
			"time", 0.5f,
			"oncomplete", (Action)OnMoveTweenCompleted
		));
		Debug.LogFormat ("MoveItemToCenter : idx:{0} | {1}/2 - {2} = {3}", index, myGrid.rectWidth, item.anchoredPosition.x, gridPos);
	}

	protected int GetNearestIndexByGridPosition() {
        RectTransform item = myGrid.transform.GetChild(0) as RectTransform;
		// This inverts the centering formula. With a grid x of 100, content position 300 is at
		// center. With the first child at 100 and a spacing of 100, that gives index 2. It needs
		// at least one child.
		float gridPos = myGrid.rectWidth / 2 - myGrid.rectTransform.anchoredPosition.x;
		float fIndex = (gridPos - item.anchoredPosition.x) / myGrid.gridSpacing;
		int index = Mathf.RoundToInt (fIndex);
		return Mathf.Clamp (index, 0, maxIndex);
	}
	
	protected void UpdateSelectedIndex(int index) {
		prevItemIndex = selectedItemIndex;
		selectedItemIndex = index;

		// Repeated selection of the same index raises no event.
		if (prevItemIndex != selectedItemIndex && OnCenterItemUpdatedEvent != null) {
			OnCenterItemUpdatedEvent (index);
		}
	}

	protected void OnMoveTweenCompleted() {
		if (OnCenterItemMoveTweenCompletedEvent != null) {
			OnCenterItemMoveTweenCompletedEvent ();
		}
	}
	
	private void Update() {
		if (scrollRect.velocity.magnitude > 50) {
			moving = true;
			UpdateSelectedIndex (GetNearestIndexByGridPosition ());
		} else {
			// A held mouse button means the user is still dragging. MoveItemToCenter clears
			// moving, so the snap runs once.
			if (!Input.GetMouseButton (0) && moving) {
				MoveItemToCenter (GetNearestIndexByGridPosition ());
			}
		}

		if (Input.GetKeyDown (KeyCode.LeftArrow))
        {
            SelectPrevItem();
		}
		else if (Input.GetKeyUp (KeyCode.RightArrow)) {
			SelectNextItem ();
		}
		else if (Input.GetKeyDown(KeyCode.Return)) {
            MoveItemToCenter(UnityEngine.Random.Range(0, maxIndex));
        }
	}
}
