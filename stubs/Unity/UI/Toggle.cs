// Stand-in for the Unity engine: UnityEngine.UI.Toggle and ToggleGroup. Setting isOn to a new value raises
// onValueChanged.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable
	{
		bool on;

		public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();

		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				onValueChanged.Invoke(on);
			}
		}
	}

	public class ToggleGroup : UIBehaviour { }
}
