// Stand-in for the Unity engine: UnityEngine.UI.Button. Press (the host's tap) runs onClick when the button is active
// and interactable.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		public UnityEvent onClick { get; set; } = new UnityEvent();

		// Clicks the button; false if it is inactive, disabled or not interactable.
		public bool Press()
		{
			if (!isActiveAndEnabled || !IsInteractable()) return false;
			onClick.Invoke();
			return true;
		}
	}
}
