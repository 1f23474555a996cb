// Stand-in for the Unity engine: Awake/OnEnable/Start/OnDisable/OnDestroy bookkeeping for activation, AddComponent and Destroy.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		internal static object Call(Component c, MethodInfo m, object arg)
		{
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
			return null;
		}

		internal static object Send(Component c, string message, object arg = null)
		{
			var m = Messages.Find(c.GetType(), message);
			return m == null ? null : Call(c, m, arg);
		}

		// Awake (first time) and OnEnable for the MonoBehaviours of one active scene object.
		internal static void Awaken(GameObject go)
		{
			if (PlayerLoop.suspend > 0) { PlayerLoop.AddPending(go); return; }
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb) Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			var go = mb.go;
			if (mb.destroyed || go.destroyed || !go.inScene || !go.activeInHierarchy) return;
			if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
			if (mb.enabled && !mb.enabledSent && !mb.destroyed && go.activeInHierarchy) Enable(mb);
		}

		static void Enable(MonoBehaviour mb)
		{
			mb.enabledSent = true;
			if (!mb.started && !mb.startPending) { mb.startPending = true; PlayerLoop.starts.Add(mb); }
			Send(mb, "OnEnable");
		}

		static void Disable(MonoBehaviour mb)
		{
			mb.enabledSent = false;
			Send(mb, "OnDisable");
		}

		// After go was made active or inactive, or moved to another parent.
		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was == now || !go.inScene || go.destroyed) return;
			if (now) Activate(go); else Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			Awaken(go);
			foreach (var child in go.transform.children.ToArray())
				if (child.go.activeSelf && go.activeInHierarchy) Activate(child.go);
		}

		// The subtree of go has just become inactive: OnDisable, and its coroutines stop.
		static void Deactivate(GameObject go)
		{
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb)
				{
					Coroutines.Stop(mb, _ => true);
					if (mb.enabledSent) Disable(mb);
				}
			foreach (var child in go.transform.children.ToArray())
				if (child.go.activeSelf) Deactivate(child.go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || mb.go == null || mb.destroyed || !mb.go.inScene) return;
			if (mb.enabled && !mb.enabledSent && mb.awoken && mb.go.activeInHierarchy) Enable(mb);
			else if (!mb.enabled && mb.enabledSent) Disable(mb);
		}

		internal static void ComponentAdded(Component c)
		{
			if (!c.go.inScene || !(c is MonoBehaviour mb)) return;
			PlayerLoop.behaviours.Add(mb);
			if (PlayerLoop.suspend > 0) PlayerLoop.AddPending(c.go);
			else Wake(mb);
		}

		internal static void RunStart(MonoBehaviour mb)
		{
			mb.startPending = false;
			if (mb.started || mb.destroyed || !mb.enabledSent || !mb.isActiveAndEnabled) return;
			mb.started = true;
			if (Send(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
		}

		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o)) return;
			switch (o)
			{
				case GameObject go:
					if (go.inScene && go.activeInHierarchy) Deactivate(go);
					go.transform.Detach();
					DestroyTree(go);
					break;
				case Component c:
					DestroyComponent(c);
					c.go.components.Remove(c);
					break;
				default:
					o.destroyed = true;
					break;
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (var c in go.components.ToArray()) DestroyComponent(c);
			go.destroyed = true;
			foreach (var child in go.transform.children.ToArray()) DestroyTree(child.go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.enabledSent) Disable(mb);
				if (mb.awoken) Send(mb, "OnDestroy");
				Coroutines.Stop(mb, _ => true);
				Invokes.Cancel(mb);
			}
			c.destroyed = true;
		}
	}
}
