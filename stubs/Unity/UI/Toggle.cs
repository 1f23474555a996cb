// Stand-in for the Unity engine: UnityEngine.UI.Toggle and ToggleGroup. Setting isOn to a new value raises
// onValueChanged.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }

		bool on;

		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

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

		// Clicks the toggle, flipping it; false if it is inactive, disabled or not interactable.
		public bool Press()
		{
			if (!IsActive() || !IsInteractable()) return false;
			isOn = !on;
			return true;
		}

		public virtual void OnPointerClick(PointerEventData eventData) { Press(); }
	}

	public class ToggleGroup : UIBehaviour { }
}
