// Stand-in for the Unity engine: UnityEngine.Coroutine (a running coroutine) and the yield instructions.
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine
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
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }

	public sealed class WaitForFixedUpdate { }
}
