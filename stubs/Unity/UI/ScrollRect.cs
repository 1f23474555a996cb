// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect. No layout is computed: the normalized positions are kept
// as set, and a change raises onValueChanged with the new normalizedPosition.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		Vector2 position = new Vector2(0f, 1f);

		public RectTransform content;
		public bool horizontal { get; set; } = true;
		public bool inertia { get; set; } = true;
		public Vector2 velocity { get; set; }
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

		public Vector2 normalizedPosition
		{
			get { return position; }
			set
			{
				if (position == value) return;
				position = value;
				onValueChanged.Invoke(value);
			}
		}
		public float horizontalNormalizedPosition { get { return position.x; } set { normalizedPosition = new Vector2(value, position.y); } }
	}
}
