// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect. No layout is computed: the position is kept as set, and a
// change raises onValueChanged with the new normalized position.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		Vector2 position = new Vector2(0f, 1f);

		public RectTransform content;
		public bool horizontal { get; set; } = true;
		public bool inertia { get; set; } = true;
		public Vector2 velocity { get; set; }
		public UnityEvent<Vector2> onValueChanged { get; set; } = new UnityEvent<Vector2>();

		public float horizontalNormalizedPosition
		{
			get { return position.x; }
			set
			{
				if (position.x == value) return;
				position.x = value;
				onValueChanged.Invoke(position);
			}
		}
	}
}
