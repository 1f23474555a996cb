// Stand-in for the Unity engine: the player loop that the host and tests step (all engine calls on one thread).
// Step() is one frame: Start, FixedUpdate (+ 2D triggers, WaitForFixedUpdate), Update, Invoke timers, coroutines,
// LateUpdate, deferred Destroy, WaitForEndOfFrame, then a requested Application.Quit. Time advances 1/60 s a frame, or
// the real time elapsed when RealTime. Exceptions in messages are logged and the loop goes on, as in Unity.
// BeginScene(); create objects and set fields; EndScene(): fills the serialized fields still null (SceneData) and
// sends Awake/OnEnable in creation order. RegisterScene(index, builder) makes a scene SceneManager can load.
//
// Prefab file (Resources/<path>.json; <path>.txt is a TextAsset):
//   { "name": "Popup", "active": true, "tag": "Untagged", "layer": 0,
//     "components": [ { "type": "GenericPopupView", "fields": { "titleText": { "ref": "Title" }, "count": 3,
//                       "mode": "Big", "ids": [1, 2], "ButtonPrefab": { "asset": "Popup/Button" } } } ],
//     "children": [ { "name": "Title", "components": [ { "type": "UnityEngine.UI.Text", "fields": { "text": "Hi" } } ] } ] }
//   "layer" a number or a layer name; types by full or short name; fields or settable properties, any visibility; structs as arrays (fields in order) or
//   objects; enums by name; {"ref": "a/b"} the object at that path below the root ("" the root); {"asset": "path"}
//   another Resources asset. A loaded prefab is a template outside the scene; Instantiate clones it into the scene.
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
		internal static readonly List<Object> destroys = new List<Object>();
		static readonly List<GameObject> pending = new List<GameObject>();
		static readonly HashSet<GameObject> pendingSet = new HashSet<GameObject>();
		internal static int suspend, templates;
		static double lastStep = -1;

		const float FrameDelta = 1f / 60f, MaximumDeltaTime = 1f / 3f;
		public static bool RealTime { get; set; }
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
				dt = lastStep < 0 ? FrameDelta : Math.Min((float)(now - lastStep), MaximumDeltaTime);
				lastStep = now;
			}
			Time.frameCount++;
			Time.unscaledTime += dt;
			Time.deltaTime = dt;
			Time.time += dt;
			Input.NewFrame();

			RunStarts();
			float frameTime = Time.time;
			while (Time.fixedTime + Time.fixedDeltaTime <= frameTime)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.time = Time.fixedTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Triggers.Step();
				Coroutines.Resume(Coroutine.Wait.FixedUpdate);
			}
			Time.time = frameTime;
			Time.deltaTime = dt;
			RunStarts();
			Broadcast("Update");
			Invokes.Run();
			foreach (var op in operations.ToArray()) op.Tick();
			operations.RemoveAll(op => op.isDone);
			Coroutines.Resume(Coroutine.Wait.Frame);
			RunStarts();
			Broadcast("LateUpdate");
			var doomed = destroys.ToArray();
			destroys.Clear();
			foreach (var d in doomed) Lifecycle.DestroyNow(d);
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

		internal static IEnumerable<GameObject> Active() => objects.FindAll(go => !go.destroyed && go.activeInHierarchy);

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
				foreach (var go in batch) Lifecycle.Awaken(go);
			}
		}

		public static void BeginScene() => suspend++;

		public static void EndScene()
		{
			foreach (var go in pending.ToArray())
				if (!go.cloned)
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

		static void Quit()
		{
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
			Application.quitRequested = false;
			Resources.Reset();
			PlayerPrefs.Reset();
		}
	}
}
