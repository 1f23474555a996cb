// Stand-in for the Unity engine: UnityEngine.Canvas, CanvasGroup and CanvasRenderer (plain data the UI reads).
namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	// Holds the alpha that Graphic.CrossFadeAlpha fades.
	public sealed class CanvasRenderer : Component
	{
		float alpha = 1f;
		public float GetAlpha() => alpha;
		public void SetAlpha(float value) { alpha = value; }
	}
}
