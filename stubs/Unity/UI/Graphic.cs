// Stand-in for the Unity engine: UnityEngine.UI.Graphic and MaskableGraphic (colour, material, cross-fade).
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		Coroutine fade;
		CanvasRenderer cr;

		public virtual Color color { get; set; } = Color.white;
		public virtual Material material { get; set; }
		public virtual bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform => transform as RectTransform;
		public CanvasRenderer canvasRenderer => cr != null ? cr : cr = GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();

		public virtual void SetAllDirty() { }
		public virtual void SetNativeSize() { }

		// Fades canvasRenderer's alpha over duration seconds; at once when the object is inactive, as Unity does.
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			if (fade != null) StopCoroutine(fade);
			fade = null;
			if (duration <= 0f || !isActiveAndEnabled) canvasRenderer.SetAlpha(alpha);
			else fade = StartCoroutine(Fade(canvasRenderer.GetAlpha(), alpha, duration, ignoreTimeScale));
		}

		IEnumerator Fade(float from, float to, float duration, bool ignoreTimeScale)
		{
			for (float t = 0f; t < duration; t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime)
			{
				canvasRenderer.SetAlpha(Mathf.Lerp(from, to, t / duration));
				yield return null;
			}
			canvasRenderer.SetAlpha(to);
			fade = null;
		}
	}

	public abstract class MaskableGraphic : Graphic { }
}
