// Stand-in for the Unity engine: the timers behind MonoBehaviour.InvokeRepeating (run after Update).
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Invokes
	{
		sealed class Entry { public MonoBehaviour owner; public string name; public float next, rate; public bool cancelled; }

		static readonly List<Entry> entries = new List<Entry>();

		internal static void Add(MonoBehaviour owner, string name, float time, float rate) =>
			entries.Add(new Entry { owner = owner, name = name, next = Time.time + time, rate = rate });

		internal static void Cancel(MonoBehaviour owner, string name = null)
		{
			foreach (var e in entries)
				if (e.owner == (object)owner && (name == null || e.name == name)) e.cancelled = true;
		}

		internal static void Run()
		{
			foreach (var e in entries.ToArray())
			{
				if (e.cancelled || e.owner.destroyed) { e.cancelled = true; continue; }
				if (Time.time < e.next) continue;
				e.next += e.rate;
				Lifecycle.Send(e.owner, e.name);
			}
			entries.RemoveAll(e => e.cancelled);
		}

		internal static void Clear() => entries.Clear();
	}
}
