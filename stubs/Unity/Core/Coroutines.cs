// Stand-in for the Unity engine: the coroutine scheduler behind MonoBehaviour.StartCoroutine (runs on the player loop).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Coroutines
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, Coroutine waiter)
		{
			var c = new Coroutine { owner = owner, routine = routine, waiter = waiter };
			running.Add(c);
			Advance(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (var c in running)
				if (c.owner == (object)owner && !c.done && match(c)) c.done = true;
		}

		// Runs the routine to its next yield and records what it waits for.
		static void Advance(Coroutine c)
		{
			if (c.done) return;
			if (c.owner.destroyed) { c.done = true; return; }
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Lifecycle.Report(e); more = false; }
			if (c.done) return;
			if (!more) { Finish(c); return; }
			c.frame = Time.frameCount;
			switch (c.routine.Current)
			{
				case WaitForSeconds w: c.wait = Coroutine.Wait.Seconds; c.until = Time.time + w.seconds; break;
				case WaitForEndOfFrame _: c.wait = Coroutine.Wait.EndOfFrame; break;
				case WaitForFixedUpdate _: c.wait = Coroutine.Wait.FixedUpdate; break;
				case Coroutine child:
					c.wait = child.done ? Coroutine.Wait.Frame : Coroutine.Wait.Child;
					if (!child.done) child.waiter = c;
					break;
				case IEnumerator nested:
					c.wait = Coroutine.Wait.Child;
					Start(c.owner, nested, c);
					break;
				case AsyncOperation op: c.wait = Coroutine.Wait.Async; c.op = op; break;
				default: c.wait = Coroutine.Wait.Frame; break;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			var w = c.waiter;
			if (w != null && !w.done && w.wait == Coroutine.Wait.Child) Advance(w);
		}

		// Resumes, in start order, the coroutines whose wait of the given kind is over.
		internal static void Resume(Coroutine.Wait kind)
		{
			var snapshot = running.ToArray();
			foreach (var c in snapshot)
			{
				if (c.done) continue;
				bool ready = c.wait switch
				{
					Coroutine.Wait.Frame => kind == Coroutine.Wait.Frame && c.frame < Time.frameCount,
					Coroutine.Wait.Seconds => kind == Coroutine.Wait.Frame && c.frame < Time.frameCount && Time.time >= c.until,
					Coroutine.Wait.Async => kind == Coroutine.Wait.Frame && c.op.isDone,
					Coroutine.Wait.Child => false,
					_ => kind == c.wait
				};
				if (ready) Advance(c);
			}
			running.RemoveAll(c => c.done);
		}

		internal static void Clear() => running.Clear();
	}
}
