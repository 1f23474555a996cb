// Stand-in for the Unity engine: UnityEngine.Input, fed by the host (Set* calls take effect at the next PlayerLoop.Step).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static bool pressed, pressEvent, down;
		static Touch[] nextTouches, frameTouches = new Touch[0];
		static Touch? finger; // a finger held on the screen (HoldFinger) until ReleaseFinger
		static float fingerDown;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();

		public static bool touchSupported => true;
		public static Touch[] touches => (Touch[])frameTouches.Clone();

		public static bool GetMouseButton(int button) => button == 0 && (pressed || down);
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
		public static float GetAxis(string axisName) => 0f; // no joystick or keyboard axes

		// Host side: a press and release between two frames still shows as a press in the next frame.
		public static void SetMouseButton(bool isPressed)
		{
			if (isPressed && !pressed) pressEvent = true;
			pressed = isPressed;
		}

		public static void SetKey(KeyCode key, bool isPressed)
		{
			if (isPressed && keys.Add(key)) nextDown.Add(key);
			if (!isPressed && keys.Remove(key)) nextUp.Add(key);
		}

		// Touches for the next frame only.
		public static void SetTouches(params Touch[] touches) => nextTouches = touches;

		// A finger put down at a screen point and held: the mouse button is down and touches show it, Began in the next
		// frame and Stationary after; ReleaseFinger shows it Ended, with its tap count, for one frame.
		public static void HoldFinger(Vector2 position, int tapCount = 1)
		{
			finger = new Touch { fingerId = 0, position = position, phase = TouchPhase.Began, tapCount = tapCount };
			fingerDown = Time.unscaledTime;
			SetMouseButton(true);
		}

		public static void ReleaseFinger()
		{
			if (finger == null) return;
			Touch touch = finger.Value;
			touch.phase = TouchPhase.Ended;
			touch.deltaTime = Time.unscaledTime - fingerDown;
			nextTouches = new[] { touch };
			finger = null;
			SetMouseButton(false);
		}

		internal static void NewFrame()
		{
			down = pressEvent;
			pressEvent = false;
			keysDown.Clear();
			keysDown.UnionWith(nextDown);
			keysUp.Clear();
			keysUp.UnionWith(nextUp);
			nextDown.Clear();
			nextUp.Clear();
			frameTouches = nextTouches ?? (finger != null ? new[] { finger.Value } : new Touch[0]);
			nextTouches = null;
			if (finger != null)
			{
				Touch held = finger.Value;
				held.phase = TouchPhase.Stationary;
				finger = held;
			}
		}

		internal static void Reset()
		{
			pressed = pressEvent = down = false;
			nextTouches = null;
			finger = null;
			frameTouches = new Touch[0];
			keys.Clear(); keysDown.Clear(); keysUp.Clear(); nextDown.Clear(); nextUp.Clear();
		}
	}
}
