// Stand-in for the Unity engine: UnityEngine.UI.Dropdown (its options, caption and change event as plain data).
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

		public Text captionText;
		public List<OptionData> options { get; set; } = new List<OptionData>();
		public UnityEvent<int> onValueChanged { get; set; } = new UnityEvent<int>();
	}
}
