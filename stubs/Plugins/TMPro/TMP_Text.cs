// Stand-in for TextMesh Pro: TMP_Text, the base of its text components, holding the shown text.
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		public virtual string text { get; set; } = string.Empty;
	}
}
