// Stand-in for the Unity engine: UnityEngine.UI.InputField (its text and end-of-edit event).
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public UnityEvent<string> onEndEdit { get; set; } = new UnityEvent<string>();
		public string text { get; set; } = "";
	}
}
