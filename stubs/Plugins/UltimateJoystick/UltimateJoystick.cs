// Stand-in for the Ultimate Joystick plug-in (global namespace): an on-screen joystick driven by pointer events.
// The host delivers a touch through the EventSystems handlers (or calls them directly): the press point is the
// centre when touchBasedPositioning is on, else the joystick's own position; JoystickPosition is the drag from the
// centre divided by radius (pixels), at most 1 long. Letting go re-centres it and raises OnPointerUpEvent.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UltimateJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
	public enum Anchor { LEFT, RIGHT }

	public Anchor anchor;
	public bool touchBasedPositioning;
	public float radius = 100f;

	Vector2 centre;

	public bool isPointerDown { get; private set; }
	public Vector2 JoystickPosition { get; private set; }
	public event Action OnPointerUpEvent;

	public void OnPointerDown(PointerEventData eventData)
	{
		isPointerDown = true;
		centre = touchBasedPositioning ? eventData.position : new Vector2(transform.position.x, transform.position.y);
		OnDrag(eventData);
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!isPointerDown)
			return;
		Vector2 offset = (eventData.position - centre) / radius;
		JoystickPosition = offset.magnitude > 1f ? offset / offset.magnitude : offset;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		ResetPosition();
		OnPointerUpEvent?.Invoke();
	}

	public void ResetPosition()
	{
		isPointerDown = false;
		JoystickPosition = Vector2.zero;
	}
}
