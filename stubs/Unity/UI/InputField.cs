// Stand-in for the Unity engine: UnityEngine.UI.InputField. A new text raises onValueChanged; the host ends an edit
// by invoking onEndEdit with the text, as the keyboard's return would.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }

		string value = "";

		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

		public string text
		{
			get { return value; }
			set
			{
				string v = value ?? "";
				if (this.value == v) return;
				this.value = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
