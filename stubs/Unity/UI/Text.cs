// Stand-in for the Unity engine: UnityEngine.UI.Text (the string a label shows).
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		string value = "";

		public virtual string text { get { return value; } set { this.value = value ?? ""; } }
	}
}
