// Stand-in for the Unity engine: UnityEngine.UI.Image and RawImage (sprite or texture, fill amount as plain data).
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		float fill = 1f;

		public Sprite sprite { get; set; }
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}
}
