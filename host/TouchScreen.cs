using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BranoVex.Util;
using EatMe.CameraSystem;
using EatMe.Character;
using EatMe.Tutorial;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EatMe.Host
{
	// The touch screen as text: what is shown (buttons, toggles with on/off and sliders with their value, by name with
	// their labels; the texts), a tap on a button or toggle, a slider dragged to a value, and text typed in a field.
	// Hidden: inactive objects, disabled components, whatever sits under a CanvasGroup faded to 0, and a panel slid
	// wholly out of a RectMask2D parent's rect (off the screen, as the top bar's invite notification waits).
	// A finger on the play field (Touch, Release, DoubleTap) drives Input's touches and mouse button and the pointer
	// events of the topmost shown control that takes them (tap-to-move, the joystick mode's taps), as Unity's event
	// system would; Joystick pushes the shown on-screen joystick.
	public static class TouchScreen
	{
		static MonoBehaviour pressed; // the control a held finger went down on
		static UltimateJoystick pushed;
		static Vector2 touched; // where the held finger went down (touches show it only from the next frame)

		// A finger put down at screen point (x, y) in pixels and held until Release.
		public static void Touch(float x, float y)
		{
			Release();
			touched = new Vector2(x, y);
			Input.HoldFinger(touched);
			pressed = PlayField().LastOrDefault();
			(pressed as IPointerDownHandler)?.OnPointerDown(Pointer(x, y, 0));
		}

		// Lifts the finger (a click on the control it went down on) and lets the joystick go.
		public static void Release()
		{
			if (pushed != null) pushed.OnPointerUp(Pointer(0, 0, 0));
			pushed = null;
			Input.ReleaseFinger();
			if (pressed == null) return;
			(pressed as IPointerUpHandler)?.OnPointerUp(Pointer(touched.x, touched.y, 0));
			(pressed as IPointerClickHandler)?.OnPointerClick(Pointer(touched.x, touched.y, 1));
			pressed = null;
		}

		// Two quick taps at screen point (x, y): two clicks, the second one counted as a double tap.
		public static void DoubleTap(float x, float y)
		{
			Release();
			var control = PlayField().LastOrDefault();
			for (int count = 1; count <= 2; count++)
			{
				(control as IPointerDownHandler)?.OnPointerDown(Pointer(x, y, 0));
				(control as IPointerUpHandler)?.OnPointerUp(Pointer(x, y, count));
				(control as IPointerClickHandler)?.OnPointerClick(Pointer(x, y, count));
			}
			Input.SetTouches(new UnityEngine.Touch { position = new Vector2(x, y), phase = TouchPhase.Ended, tapCount = 2, deltaTime = 0.2f });
		}

		// Pushes the shown joystick all the way in direction (dx, dy) until Release; false if no joystick is shown.
		public static bool Joystick(float dx, float dy)
		{
			Release();
			pushed = Roots().SelectMany(Shown).Select(t => t.GetComponent<UltimateJoystick>()).LastOrDefault(j => j != null && j.isActiveAndEnabled);
			if (pushed == null) return false;
			Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
			pushed.OnPointerDown(Pointer(centre.x, centre.y, 0));
			Vector2 to = centre + new Vector2(dx, dy).normalized * pushed.Radius;
			pushed.OnDrag(Pointer(to.x, to.y, 0));
			return true;
		}

		// The shown controls that take a finger on the play field, bottom first (the on-screen joystick is pushed apart).
		static IEnumerable<MonoBehaviour> PlayField() => Roots().SelectMany(Shown).SelectMany(t => t.gameObject.GetComponents<MonoBehaviour>())
			.Where(c => c.isActiveAndEnabled && !(c is UltimateJoystick) && !(c is Selectable)
				&& (c is IPointerDownHandler || c is IPointerUpHandler || c is IPointerClickHandler));

		static PointerEventData Pointer(float x, float y, int clicks) => new PointerEventData { position = new Vector2(x, y), clickCount = clicks, clickTime = Time.unscaledTime };

		public static string Describe()
		{
			var lines = new List<string>();
			foreach (var root in Roots()) lines.AddRange(Lines(root));
			lines.AddRange(World());
			return string.Join("\n", lines);
		}

		// In a match or the tutorial, what the camera shows of the world: the player's fish with its size, and of each of
		// the world's spawners and managers (food, fish, eggs, coins, sea weed) the nearest few objects in view, each at its
		// screen point in pixels (a finger there, or the joystick pushed that way from the fish, steers the fish to it).
		static IEnumerable<string> World()
		{
			var tutorial = MonoSingleton<TutorialWorldService>.Instance;
			bool inTutorial = Singleton<TutorialStateService>.Instance.IsPlayingTutorial && tutorial != null && tutorial.IsPlayerAlive;
			bool inMatch = EatMe.GameState.GameStateService.Instance.CurrentState == Calleza.Enums.GameState.TABLE && WorldService.Instance != null && WorldService.Instance.IsPlayerAlive;
			if (!inTutorial && !inMatch) yield break;
			Transform fish = inTutorial ? tutorial.PlayerParentFish.transform : MonoSingleton<CharacterManager>.Instance.MyCharacterController.transform;
			Camera camera = inTutorial ? tutorial.mainCamera : MonoSingleton<ControllerCamera>.Instance.GameCamera;
			float size = Mathf.Abs(inTutorial ? fish.lossyScale.x : MonoSingleton<CharacterManager>.Instance.MyCharacterController.fishScaler.lossyScale.x);
			yield return "World:";
			yield return "  " + Named(fish) + " (you) size " + size.ToString("0.00", CultureInfo.InvariantCulture) + " at " + Point(camera, fish);
			foreach (Transform spawner in fish.parent.parent)
			{
				var near = spawner.Cast<Transform>().Where(t => t != fish && camera.WorldToScreenPoint(t.position) is Vector3 p && p.x >= 0 && p.x <= Screen.width
						&& p.y >= 0 && p.y <= Screen.height && t.GetComponentsInChildren<Renderer>().Any(r => r.enabled))
					.OrderBy(t => (t.position - fish.position).sqrMagnitude).Take(3).Select(t => Named(t) + " at " + Point(camera, t)).ToList();
				if (near.Count > 0) yield return "  " + spawner.name + ": " + string.Join(", ", near);
			}
		}

		// A world object by the name shown over it (a fish's), or else by its object name.
		static string Named(Transform t)
		{
			string shown = t.GetComponentsInChildren<TextMesh>().Select(m => m.text).FirstOrDefault(m => !string.IsNullOrEmpty(m));
			return shown != null ? Quote(shown) : t.name.Replace("(Clone)", "");
		}

		static string Point(Camera camera, Transform t)
		{
			Vector3 p = camera.WorldToScreenPoint(t.position);
			return Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y);
		}

		// Taps the topmost shown button or toggle whose object name, or else whose label, is the name given; false if none,
		// or if another raycast target covers it (Cover). A toggle in a group turns on; one alone flips. PARENT/NAME names
		// the control NAME under an object PARENT (e.g. Slot1/slotButton). With a number n, the n-th such control in the
		// order `screen` lists them (for a row of like buttons).
		public static bool Tap(string name, int n = 0)
		{
			var control = Find(name, n);
			if (control == null || Over(control) != null) return false;
			if (control is Toggle toggle) toggle.isOn = toggle.group != null || !toggle.isOn;
			return control is Button button ? button.Press() : true;
		}

		// What a touch at the point of the shown control of that name reaches instead of it (PARENT/NAME of the raycast
		// target over it); null if it reaches the control, or no such control is shown.
		public static string Cover(string name, int n = 0)
		{
			var control = Find(name, n);
			var over = control != null ? Over(control) : null;
			return over != null ? (over.transform.parent.name + "/" + over.name).Replace("(Clone)", "") : null;
		}

		// The topmost shown raycast target drawn over the control (after it, not inside it) at its point. The prefabs
		// place nothing, so only a target spread over the whole screen (a blocking panel) is known to be at that point.
		static Graphic Over(Selectable control)
		{
			var shown = Roots().SelectMany(Shown).ToList();
			return shown.Skip(shown.IndexOf(control.transform) + 1).Where(t => !t.IsChildOf(control.transform)).Select(t => t.GetComponent<Graphic>())
				.LastOrDefault(g => g != null && g.isActiveAndEnabled && g.raycastTarget && g.rectTransform.rect.width >= Screen.width && g.rectTransform.rect.height >= Screen.height);
		}

		// Drags the shown slider of that name to the value given; false if none.
		public static bool Slide(string name, float value)
		{
			if (!(Find(name) is Slider slider)) return false;
			slider.value = value;
			return true;
		}

		static Selectable Find(string name, int n = 0)
		{
			var shown = Controls().ToList();
			var named = shown.Where(b => Named(b.transform, name.Split('/'))).ToList();
			if (named.Count == 0) named = shown.Where(b => Texts(b.transform).Any(t => string.Equals(t, name, System.StringComparison.OrdinalIgnoreCase))).ToList();
			return n > 0 ? named.ElementAtOrDefault(n - 1) : named.LastOrDefault();
		}

		static bool Named(Transform t, string[] path)
		{
			int i = path.Length - 1;
			if (t.name != path[i--]) return false;
			for (var p = t.parent; p != null && i >= 0; p = p.parent)
				if (p.name == path[i]) i--;
			return i < 0;
		}

		static IEnumerable<Selectable> Controls() => Roots().SelectMany(Shown).Select(t => t.GetComponent<Selectable>()).Where(Usable);

		static IEnumerable<Transform> Roots() => Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);

		static bool Visible(Transform t)
		{
			if (!t.gameObject.activeInHierarchy) return false;
			if (t is RectTransform r && t.parent is RectTransform p && p.GetComponent<RectMask2D>() != null && Outside(r, p)) return false;
			var group = t.GetComponent<CanvasGroup>();
			return group == null || !group.enabled || group.alpha > 0f;
		}

		static bool Outside(RectTransform r, RectTransform parent)
		{
			Rect own = r.rect, room = parent.rect;
			float x = r.localPosition.x + own.x, y = r.localPosition.y + own.y;
			return x >= room.x + room.width || x + own.width <= room.x || y >= room.y + room.height || y + own.height <= room.y;
		}

		// Types the text into the shown input field of that object name, as a player ends an edit; false if none.
		public static bool Type(string name, string text)
		{
			var field = Roots().SelectMany(Shown).Where(t => t.name == name).Select(t => t.GetComponent<InputField>()).LastOrDefault(f => f != null && f.isActiveAndEnabled);
			if (field == null) return false;
			field.text = text;
			field.onEndEdit.Invoke(text);
			return true;
		}

		// Below an object faded by its CanvasGroup, the objects whose own group ignores the groups above it.
		static IEnumerable<Transform> Reopened(Transform t)
		{
			foreach (Transform child in t)
			{
				var group = child.GetComponent<CanvasGroup>();
				if (!child.gameObject.activeInHierarchy) continue;
				if (group != null && group.enabled && group.ignoreParentGroups) yield return child;
				else foreach (var r in Reopened(child)) yield return r;
			}
		}

		static IEnumerable<Transform> Shown(Transform t)
		{
			if (!Visible(t))
			{
				if (t.gameObject.activeInHierarchy) foreach (var r in Reopened(t)) foreach (var shown in Shown(r)) yield return shown;
				yield break;
			}
			yield return t;
			foreach (Transform child in t)
				foreach (var shown in Shown(child)) yield return shown;
		}

		static bool Usable(Selectable b) => b != null && b.isActiveAndEnabled && b.IsInteractable();

		static string Label(Transform t)
		{
			var text = t.GetComponent<Text>();
			if (text != null && text.isActiveAndEnabled && !string.IsNullOrWhiteSpace(text.text)) return text.text;
			var tmp = t.GetComponent<TMP_Text>();
			if (tmp != null && tmp.isActiveAndEnabled && !string.IsNullOrWhiteSpace(tmp.text)) return tmp.text;
			return null;
		}

		static IEnumerable<string> Texts(Transform t) => Shown(t).Select(Label).Where(s => s != null);

		static string Quote(string s) => "\"" + s.Replace("\n", " ").Trim() + "\"";

		// A button is one line with its labels; a text is one line; an instantiated prefab (a view, a popup) and an
		// object with two or more children showing something become a heading over them, indented; a popup with
		// nothing else to show is its name.
		static List<string> Lines(Transform t)
		{
			var lines = new List<string>();
			if (!Visible(t))
			{
				if (t.gameObject.activeInHierarchy) foreach (var r in Reopened(t)) lines.AddRange(Lines(r));
				return lines;
			}
			var control = t.GetComponent<Selectable>();
			if (Usable(control))
			{
				string state = control is Toggle toggle ? (toggle.isOn ? " on" : " off") : control is Slider slider ? " " + slider.value.ToString("0.00") : string.Empty;
				lines.Add(string.Join(" ", new[] { "[" + t.name + "]" + state }.Concat(Texts(t).Select(Quote))));
				return lines;
			}
			var label = Label(t);
			if (label != null) lines.Add(Quote(label));
			var groups = new List<List<string>>();
			foreach (Transform child in t)
			{
				var childLines = Lines(child);
				if (childLines.Count > 0) groups.Add(childLines);
			}
			bool instance = t.name.EndsWith("(Clone)");
			string name = instance ? t.name.Substring(0, t.name.Length - 7) : t.name;
			if (groups.Count >= 2 || instance && groups.Count > 0)
			{
				lines.Add(name + ":");
				lines.AddRange(groups.SelectMany(g => g).Select(l => "  " + l));
			}
			else if (groups.Count == 0 && t.GetComponent<IPopupController>() != null)
			{
				lines.Add(name);
			}
			else
			{
				lines.AddRange(groups.SelectMany(g => g));
			}
			return lines;
		}
	}
}
