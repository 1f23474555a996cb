// Stand-in for the Unity engine: UnityEngine.RectTransform. anchoredPosition is the local position's x/y (anchors taken
// at the parent's pivot); rect size = parent size * (anchorMax - anchorMin) + sizeDelta, the screen for a root.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }

		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		public Vector2 anchoredPosition
		{
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}

		public Vector3 anchoredPosition3D
		{
			get => localPosition;
			set => localPosition = value;
		}

		Vector2 ParentSize => parent is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);

		public Rect rect
		{
			get
			{
				var ps = ParentSize;
				float w = ps.x * (anchorMax.x - anchorMin.x) + sizeDelta.x, h = ps.y * (anchorMax.y - anchorMin.y) + sizeDelta.y;
				return new Rect(-pivot.x * w, -pivot.y * h, w, h);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			var ps = ParentSize;
			var d = sizeDelta;
			if (axis == Axis.Horizontal) d.x = size - ps.x * (anchorMax.x - anchorMin.x);
			else d.y = size - ps.y * (anchorMax.y - anchorMin.y);
			sizeDelta = d;
		}

		internal void CopyFrom(RectTransform o)
		{
			anchorMin = o.anchorMin;
			anchorMax = o.anchorMax;
			pivot = o.pivot;
			sizeDelta = o.sizeDelta;
		}
	}
}
