// Stand-in for the Unity engine: the player loop that the host and tests step (all engine calls on one thread).
//
// PlayerLoop.Step(): one frame. Time advances by FrameDelta (default 1/60 s) or, with RealTime, by the real time since
//   the previous Step (pacing to FrameDelta); then Start, FixedUpdate every Time.fixedDeltaTime (+ 2D trigger messages,
//   WaitForFixedUpdate), Update, Invoke timers, coroutines (null/0, WaitForSeconds, AsyncOperation, nested), LateUpdate,
//   deferred Destroy, WaitForEndOfFrame; then Application.Quit is honoured (OnApplicationQuit, all destroyed, HasQuit).
// Run(frames); RunUntil(condition, timeoutSeconds) -> bool (timeout on the loop's clock); Quit(); Reset() (drops every
//   object, timer, coroutine, registered scene and engine static, for a fresh test); SendApplicationPause(bool),
//   SendApplicationFocus(bool); RethrowExceptions (else exceptions in messages are logged and the loop goes on, as Unity).
// Scene: BeginScene(); create GameObjects/components, set fields; EndScene(): no Awake in between; EndScene fills the
//   serialized fields still null (SceneData.Fill) and sends Awake/OnEnable in creation order. RegisterScene(index,
//   builder): SceneManager.LoadSceneAsync(index, mode) runs builder between BeginScene and EndScene.
// SceneData.Fill(component): fills its public/[SerializeField] fields left null (blank children named after the field).
// Input.SetMouse(position, pressed), SetTouches(touches), SetKey(key, pressed), SetAxis(name, value), touchSupported:
//   seen from the next Step (GetMouseButtonDown/GetKeyDown hold for one frame). Object.FindObjectsOfType<T>() lists
//   what is active. Resources: folder AppContext.BaseDirectory + "Resources/", or env EATME_RESOURCES. PlayerPrefs:
//   JSON file named by env EATME_PLAYERPREFS, default PlayerPrefs.json in the working directory, written on every change.
//
// Prefab (Resources/<path>.json; <path>.txt is a TextAsset):
//   { "name": "Popup", "active": true, "tag": "Untagged", "layer": 0,
//     "components": [ { "type": "RectTransform", "fields": { "sizeDelta": [400, 300] } },
//                     { "type": "GenericPopupView", "fields": { "titleText": { "ref": "Title" }, "count": 3,
//                       "mode": "Big", "ids": [1, 2], "config": { "EmailAddress": "a@b" },
//                       "ButtonPrefab": { "asset": "Popup/Button" } } } ],
//     "children": [ { "name": "Title", "components": [ { "type": "UnityEngine.UI.Text", "fields": { "text": "Hi" } } ] } ] }
//   Types by full or short name in any loaded assembly; fields or settable properties, any visibility; vectors and
//   colours as arrays or objects; enums by name; {"ref": "a/b"} is the object at that path below the root ("" the root;
//   the component of the field's type on it); {"asset": "path"} another Resources asset. Children of a RectTransform get
//   one. Fields left null are filled as in a scene. A loaded prefab is a template outside the scene (no messages, not
//   found); Instantiate clones it into the scene with its "active" flag.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal static readonly Stopwatch clock = Stopwatch.StartNew();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
		internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
		internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
		static readonly List<GameObject> pending = new List<GameObject>();
		static readonly HashSet<GameObject> pendingSet = new HashSet<GameObject>();
		internal static int suspend, templates;
		static double lastStep = -1;

		public static float FrameDelta { get; set; } = 1f / 60f;
		public static bool RealTime { get; set; }
		public static bool RethrowExceptions { get; set; }
		public static bool HasQuit { get; private set; }

		public static void Step()
		{
			if (HasQuit) return;
			float dt = FrameDelta;
			if (RealTime)
			{
				double now = clock.Elapsed.TotalSeconds;
				if (lastStep >= 0 && now - lastStep < FrameDelta) Thread.Sleep(TimeSpan.FromSeconds(FrameDelta - (now - lastStep)));
				now = clock.Elapsed.TotalSeconds;
				dt = lastStep < 0 ? FrameDelta : Math.Min((float)(now - lastStep), Time.maximumDeltaTime);
				lastStep = now;
			}
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.unscaledTime += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.NewFrame();

			RunStarts();
			float frameTime = Time.time, frameDelta = Time.deltaTime;
			while (Time.fixedDeltaTime > 0f && Time.fixedTime + Time.fixedDeltaTime <= frameTime)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.time = Time.fixedTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Triggers.Step();
				Coroutines.Resume(Coroutine.Wait.FixedUpdate);
			}
			Time.time = frameTime;
			Time.deltaTime = frameDelta;
			RunStarts();
			Broadcast("Update");
			Invokes.Run();
			foreach (var op in operations.ToArray()) op.Tick();
			operations.RemoveAll(op => op.isDone);
			Coroutines.Resume(Coroutine.Wait.Frame);
			RunStarts();
			Broadcast("LateUpdate");
			foreach (var d in destroys.ToArray())
				if (d.at <= Time.time) { destroys.Remove(d); Lifecycle.DestroyNow(d.obj); }
			Coroutines.Resume(Coroutine.Wait.EndOfFrame);
			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(mb => mb.destroyed);
			if (Application.quitRequested) Quit();
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames && !HasQuit; i++) Step();
		}

		public static bool RunUntil(Func<bool> condition, float timeoutSeconds)
		{
			float end = Time.unscaledTime + timeoutSeconds;
			while (!condition())
			{
				if (HasQuit || Time.unscaledTime >= end) return false;
				Step();
			}
			return true;
		}

		static void Broadcast(string message)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.started && mb.enabledSent && !mb.destroyed) Lifecycle.Send(mb, message);
		}

		static void RunStarts()
		{
			while (starts.Count > 0)
			{
				var batch = starts.ToArray();
				starts.Clear();
				foreach (var mb in batch) Lifecycle.RunStart(mb);
			}
		}

		internal static void QueueDestroy(Object obj, float t) => destroys.Add((obj, t > 0f ? Time.time + t : float.NegativeInfinity));

		internal static void AddPending(GameObject go)
		{
			if (pendingSet.Add(go)) pending.Add(go);
		}

		// Ends a suspension (scene building, Instantiate, new GameObject with components): Awake/OnEnable for what was held.
		internal static void Resume()
		{
			if (--suspend > 0) return;
			while (pending.Count > 0)
			{
				var batch = pending.ToArray();
				pending.Clear();
				pendingSet.Clear();
				foreach (var go in batch)
					if (!go.destroyed && go.inScene && go.activeInHierarchy) Lifecycle.Awaken(go);
			}
		}

		public static void BeginScene() => suspend++;

		public static void EndScene()
		{
			foreach (var go in pending.ToArray())
				foreach (var c in go.components.ToArray()) SceneData.Fill(c);
			Resume();
		}

		public static void RegisterScene(int buildIndex, Action builder) => scenes[buildIndex] = builder;

		internal static void BuildScene(Action builder)
		{
			BeginScene();
			try { builder(); }
			finally { EndScene(); }
		}

		public static void SendApplicationPause(bool paused) => SendToAll("OnApplicationPause", paused);
		public static void SendApplicationFocus(bool focus) => SendToAll("OnApplicationFocus", focus);

		static void SendToAll(string message, object arg)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.awoken && !mb.destroyed && mb.isActiveAndEnabled) Lifecycle.Send(mb, message, arg);
		}

		public static void Quit()
		{
			if (HasQuit) return;
			SendToAll("OnApplicationQuit", null);
			HasQuit = true;
			foreach (var go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null) Lifecycle.DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
		}

		public static void Reset()
		{
			foreach (var go in objects)
			{
				go.destroyed = true;
				foreach (var c in go.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			starts.Clear();
			operations.Clear();
			scenes.Clear();
			destroys.Clear();
			pending.Clear();
			pendingSet.Clear();
			suspend = templates = 0;
			lastStep = -1;
			HasQuit = false;
			Coroutines.Clear();
			Invokes.Clear();
			Triggers.Clear();
			Time.Reset();
			Input.Reset();
			Application.Reset();
			Screen.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
		}
	}
}
