// Stand-in for the Unity engine: the timers behind MonoBehaviour.Invoke/InvokeRepeating (run after Update).
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Invokes
	{
		sealed class Entry { public MonoBehaviour owner; public string name; public float next, rate; public bool cancelled; }

		static readonly List<Entry> entries = new List<Entry>();

		internal static void Add(MonoBehaviour owner, string name, float time, float rate) =>
			entries.Add(new Entry { owner = owner, name = name, next = Time.time + time, rate = rate });

		internal static void Cancel(MonoBehaviour owner, string name)
		{
			foreach (var e in entries)
				if (e.owner == (object)owner && (name == null || e.name == name)) e.cancelled = true;
		}

		internal static bool IsInvoking(MonoBehaviour owner, string name) =>
			entries.Exists(e => !e.cancelled && e.owner == (object)owner && e.name == name);

		internal static void Run()
		{
			foreach (var e in entries.ToArray())
			{
				if (e.cancelled || e.owner.destroyed) { e.cancelled = true; continue; }
				if (Time.time < e.next) continue;
				if (e.rate > 0f) e.next += e.rate; else e.cancelled = true;
				var m = Messages.Find(e.owner.GetType(), e.name);
				if (m == null) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
				else Lifecycle.Call(e.owner, m, null);
			}
			entries.RemoveAll(e => e.cancelled);
		}

		internal static void Clear() => entries.Clear();
	}
}
