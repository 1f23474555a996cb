// Stand-in for the Unity engine: UnityEngine.YieldInstruction and UnityEngine.Coroutine (a running coroutine).
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, FixedUpdate, EndOfFrame, Child, Async }

		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal Coroutine waiter;     // the coroutine waiting for this one to end
		internal bool done;
		internal Wait wait;
		internal int frame;            // frame in which it last yielded
		internal float until;
		internal AsyncOperation op;

		internal Coroutine() { }

		internal void Stop() { done = true; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }
}
