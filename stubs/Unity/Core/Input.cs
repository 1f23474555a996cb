// Stand-in for the Unity engine: UnityEngine.Input, fed by the host (Set* calls take effect at the next PlayerLoop.Step).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static bool pressed, pressEvent, down;
		static Touch[] nextTouches, frameTouches = new Touch[0];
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
			frameTouches = nextTouches ?? new Touch[0];
			nextTouches = null;
		}

		internal static void Reset()
		{
			pressed = pressEvent = down = false;
			nextTouches = null;
			frameTouches = new Touch[0];
			keys.Clear(); keysDown.Clear(); keysUp.Clear(); nextDown.Clear(); nextUp.Clear();
		}
	}
}
