// Stand-in for the Unity engine: UnityEngine.UI.Dropdown. A new value shows its option in captionText and raises
// onValueChanged.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text { get; set; }
		}

		public class DropdownEvent : UnityEvent<int> { }

		int current;

		public Text captionText;
		public List<OptionData> options { get; set; } = new List<OptionData>();
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

		public int value
		{
			get { return current; }
			set
			{
				int v = Mathf.Clamp(value, 0, Mathf.Max(0, options.Count - 1));
				if (current == v) return;
				current = v;
				RefreshShownValue();
				onValueChanged.Invoke(v);
			}
		}

		public void RefreshShownValue()
		{
			if (captionText != null)
				captionText.text = current < options.Count ? options[current].text : "";
		}
	}
}
