// Stand-in for the Ultimate Joystick plug-in (global namespace): an on-screen joystick. A pointer down sets its centre
// (where the finger lands), a drag reports the direction from the centre (JoystickPosition, at most 1 long at a
// Radius in pixels), and the pointer up centres it again and raises OnPointerUpEvent.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UltimateJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
	public enum Anchor { LEFT, RIGHT }

	public Anchor anchor;
	public bool touchBasedPositioning;
	public float Radius = 100f;

	Vector2 centre;

	public bool isPointerDown { get; private set; }
	public Vector2 JoystickPosition { get; private set; }
	public event Action OnPointerUpEvent;

	public void ResetPosition()
	{
		isPointerDown = false;
		JoystickPosition = Vector2.zero;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		isPointerDown = true;
		centre = eventData.position;
		JoystickPosition = Vector2.zero;
	}

	public void OnDrag(PointerEventData eventData)
	{
		Vector2 offset = (eventData.position - centre) / Radius;
		JoystickPosition = offset.magnitude > 1f ? offset.normalized : offset;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		ResetPosition();
		OnPointerUpEvent?.Invoke();
	}
}
