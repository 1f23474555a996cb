// Stand-in for the Unity engine: UnityEngine.UI.Button. A click (Press, or a pointer click) runs onClick when the
// button is active and interactable.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		// Clicks the button; false if it is inactive, disabled or not interactable.
		public bool Press()
		{
			if (!IsActive() || !IsInteractable()) return false;
			onClick.Invoke();
			return true;
		}

		public virtual void OnPointerClick(PointerEventData eventData) { Press(); }
	}
}
