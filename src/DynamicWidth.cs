/*
 * Each frame, resizes this UI element's width to track the widest referenced RectTransform,
 * keeping its current anchors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DynamicWidth : MonoBehaviour
{
    public List<RectTransform> referenceTransform;

    protected RectTransform rectTransform { get { return this.transform as RectTransform; } }

    private void Update()
    {
        // Widths of 80 and 120 give 120 + 100 = 220; Max throws if the list is empty.
        var width = 100f + referenceTransform.Max(r => r.rect.width);

        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
    }
}
