// Stand-in for the Ultimate Joystick plug-in (global namespace): an on-screen joystick. No touch reaches it here, so it
// stays centred: JoystickPosition is zero and isPointerDown false, and OnPointerUpEvent never fires.
using System;
using UnityEngine;

public class UltimateJoystick : MonoBehaviour
{
	public enum Anchor { LEFT, RIGHT }

	public Anchor anchor;
	public bool touchBasedPositioning;

	public bool isPointerDown { get; private set; }
	public Vector2 JoystickPosition { get; private set; }
	public event Action OnPointerUpEvent;

	public void ResetPosition()
	{
		isPointerDown = false;
		JoystickPosition = Vector2.zero;
	}
}
