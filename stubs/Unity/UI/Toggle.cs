// Stand-in for the Unity engine: UnityEngine.UI.Toggle and ToggleGroup. Setting isOn to a new value raises
// onValueChanged; a toggle of a group that turns on turns the group's others off.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable
	{
		bool on;
		public ToggleGroup group;

		public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();

		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (on && group != null)
					foreach (var other in Object.FindObjectsOfType<Toggle>())
						if (other != this && other.group == group) other.isOn = false;
				onValueChanged.Invoke(on);
			}
		}
	}

	public class ToggleGroup : UIBehaviour { }
}
