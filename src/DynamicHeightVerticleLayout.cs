/*
 * Stacks this object's RectTransform children from the top down in sibling order, then sets this
 * object's height to the sum of their heights. Reposition puts the work off to the end of the
 * frame, and isWaiting merges repeated calls into one run. RepositionEveryFrame lays out at once
 * and rebuilds the list only when the child count changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class DynamicHeightVerticleLayout : MonoBehaviour {

	public List<RectTransform> childrens;

	protected RectTransform rectTransform;
	protected bool isWaiting = false;

	void Start() {
		StartCoroutine (RepositionAtLast ());
	}

	public void Reposition() {
		// A coroutine can't start on an inactive object, so the request is dropped.
		if (!isWaiting && gameObject.activeInHierarchy) {
			isWaiting = true;
			StartCoroutine (RepositionAtLast ());
		}
	}

	IEnumerator RepositionAtLast() {
		// Waiting until the frame ends lets several Reposition calls in one frame share a single
		// layout.
		yield return new WaitForEndOfFrame ();
		Reposition (true);
		isWaiting = false;
	}

	protected void Reposition(bool reflashChildren) {
		if (reflashChildren) {
			ReflashChildren ();
		}

		float y = 0f;
		float height = 0f;

		// Sorting by sibling index keeps hierarchy order even if childrens was filled in another
		// order.
		childrens.Sort ((RectTransform a, RectTransform b) => {
			return a.transform.GetSiblingIndex().CompareTo(b.transform.GetSiblingIndex());
		});

		childrens.ForEach (t => {
			// Example: heights 30 and 50 place the children at y 0 and -30, and the total height
			// is 80.
			t.anchoredPosition = new Vector2 (t.anchoredPosition.x, -y);
			y += t.rect.height;
			height += t.rect.height;
		});
		if (rectTransform == null) {
			rectTransform = GetComponent<RectTransform>();
		}
		rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, height);
	}

	/// <summary>
	/// Use this function in Update for state like GameStatResultPopup 
	/// </summary>
	protected void RepositionEveryFrame() {

		if (childrens == null || childrens.Count != transform.childCount) {
			ReflashChildren ();
		}

		Reposition (false);
	}

	protected void ReflashChildren() {
		childrens = new List<RectTransform> ();
		for (int i = 0; i < transform.childCount; i++) {
			RectTransform child = transform.GetChild (i).GetComponent<RectTransform> ();
			if (child != null) {
				// Anchors stretched along the top with a top pivot make a negative
				// anchoredPosition.y move a child down from the parent's top edge.
				child.anchorMin = new Vector2 (0, 1f);
				child.anchorMax = Vector2.one;
				child.pivot = new Vector2 (0.5f, 1f);
				childrens.Add (child);
			}
		}
	}
}
