// Stand-in for the Unity engine: the UnityEngine.UI layout and effect components, kept as plain data (no layout pass).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class VerticalLayoutGroup : UIBehaviour
	{
		public float spacing { get; set; }
	}

	public class GridLayoutGroup : UIBehaviour
	{
		public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
		public Vector2 spacing { get; set; }
	}

	public class LayoutElement : UIBehaviour
	{
		public float minHeight { get; set; } = -1f;
	}

	public class AspectRatioFitter : UIBehaviour
	{
		public float aspectRatio { get; set; } = 1f;
	}

	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
	}

	public class Shadow : UIBehaviour { }

	// Clips its children to its rect: one slid wholly out of it is not seen (host's TouchScreen honours it).
	public class RectMask2D : UIBehaviour { }
}
