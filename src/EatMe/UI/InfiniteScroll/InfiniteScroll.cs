using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.UI.InfiniteScroll
{
	// Recycles the items of a ScrollRect: an item scrolled out past one end moves to the other end, so a few items make an endless list.
	// Subclasses give the axis: positions are relative to the viewport's start edge, OneOrMinusOne() is +1 when the list runs towards negative coordinates.
	public abstract class InfiniteScroll : MonoBehaviour
	{
		public ScrollRect scrollRect;

		protected RectTransform content;

		private readonly List<RectTransform> items = new List<RectTransform>();
		private float viewSize;

		protected abstract float GetSize(RectTransform item);

		protected abstract float GetDimension(Vector2 vector);

		protected abstract Vector2 GetVector(float value);

		protected abstract float GetPos(RectTransform item);

		protected abstract int OneOrMinusOne();

		protected virtual void Start()
		{
			content = scrollRect.content;
			for (int i = 0; i < content.childCount; i++)
			{
				items.Add(content.GetChild(i).GetComponent<RectTransform>());
			}
			Rect view = scrollRect.GetComponent<RectTransform>().rect;
			viewSize = GetDimension(new Vector2(view.width, view.height));
			scrollRect.onValueChanged.AddListener(OnScroll);
		}

		private void OnScroll(Vector2 position)
		{
			if (items.Count < 2)
				return;

			int sign = OneOrMinusOne();
			RectTransform first = items[0];
			RectTransform last = items[items.Count - 1];

			if (GetPos(first) * sign > GetSize(first))
			{
				first.localPosition = last.localPosition - (Vector3)(GetVector(GetSize(last)) * sign);
				items.RemoveAt(0);
				items.Add(first);
			}
			else if (GetPos(last) * sign < -(viewSize + GetSize(last)))
			{
				last.localPosition = first.localPosition + (Vector3)(GetVector(GetSize(last)) * sign);
				items.RemoveAt(items.Count - 1);
				items.Insert(0, last);
			}
		}
	}
}
