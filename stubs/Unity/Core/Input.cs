// Stand-in for the Unity engine: UnityEngine.Input, fed by the host (Set* calls take effect at the next PlayerLoop.Step).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static bool pressed, pressEvent, releaseEvent, down, up;
		static Touch[] nextTouches, frameTouches = new Touch[0];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool touchSupported { get; set; } = true;
		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches => (Touch[])frameTouches.Clone();
		public static int touchCount => frameTouches.Length;
		public static Touch GetTouch(int index) => frameTouches[index];

		public static bool GetMouseButton(int button) => button == 0 && (pressed || down);
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		public static bool GetKey(KeyCode key) => keys.Contains(key) || keysDown.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;

		// Host side: a press and release between two frames still shows as Down and Up in the next frame.
		public static void SetMouse(Vector3 position, bool isPressed)
		{
			mousePosition = position;
			if (isPressed && !pressed) pressEvent = true;
			if (!isPressed && pressed) releaseEvent = true;
			pressed = isPressed;
		}

		public static void SetKey(KeyCode key, bool isPressed)
		{
			if (isPressed && keys.Add(key)) nextDown.Add(key);
			if (!isPressed && keys.Remove(key)) nextUp.Add(key);
		}

		// Touches for the next frame only.
		public static void SetTouches(params Touch[] touches) => nextTouches = touches;
		public static void SetAxis(string axisName, float value) => axes[axisName] = value;

		internal static void NewFrame()
		{
			down = pressEvent;
			up = releaseEvent;
			pressEvent = releaseEvent = false;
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
			pressed = pressEvent = releaseEvent = down = up = false;
			mousePosition = Vector3.zero;
			nextTouches = null;
			frameTouches = new Touch[0];
			keys.Clear(); keysDown.Clear(); keysUp.Clear(); nextDown.Clear(); nextUp.Clear();
			axes.Clear();
			touchSupported = true;
		}
	}
}
