// Stand-in for the Unity engine: UnityEngine.UI.Graphic and MaskableGraphic (colour and material as plain data; nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public virtual Material material { get; set; }
		public virtual bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform => transform as RectTransform;

		public virtual void SetAllDirty() { }
		public virtual void SetNativeSize() { }
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
	}

	public abstract class MaskableGraphic : Graphic { }
}
