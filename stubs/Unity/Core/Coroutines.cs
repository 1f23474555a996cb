// Stand-in for the Unity engine: the coroutine scheduler behind MonoBehaviour.StartCoroutine (runs on the player loop).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Coroutines
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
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
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (c.done) return;
			if (!more)
			{
				c.done = true;
				if (c.waiter != null && !c.waiter.done) Advance(c.waiter);
				return;
			}
			c.frame = Time.frameCount;
			c.wait = Coroutine.Wait.Frame;
			switch (c.routine.Current)
			{
				case WaitForSeconds w: c.wait = Coroutine.Wait.Seconds; c.until = Time.time + w.seconds; break;
				case WaitForEndOfFrame _: c.wait = Coroutine.Wait.EndOfFrame; break;
				case WaitForFixedUpdate _: c.wait = Coroutine.Wait.FixedUpdate; break;
				case AsyncOperation op: c.wait = Coroutine.Wait.Async; c.op = op; break;
				case IEnumerator nested: WaitFor(c, Start(c.owner, nested)); break;
				case Coroutine child: WaitFor(c, child); break;
			}
		}

		// A child that has already ended lets its parent go on in the next frame.
		static void WaitFor(Coroutine c, Coroutine child)
		{
			if (child.done) return;
			c.wait = Coroutine.Wait.Child;
			child.waiter = c;
		}

		// Resumes, in start order, the coroutines whose wait of the given kind is over.
		internal static void Resume(Coroutine.Wait kind)
		{
			foreach (var c in running.ToArray())
			{
				if (c.done) continue;
				bool ready = c.wait switch
				{
					Coroutine.Wait.Frame => kind == Coroutine.Wait.Frame && c.frame < Time.frameCount,
					Coroutine.Wait.Seconds => kind == Coroutine.Wait.Frame && c.frame < Time.frameCount && Time.time >= c.until,
					Coroutine.Wait.Async => kind == Coroutine.Wait.Frame && c.frame < Time.frameCount && c.op.isDone,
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
