// Stand-in for the Unity engine: UnityEngine.MonoBehaviour (coroutines and Invoke; messages are sent by the player loop).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new System.ArgumentNullException(nameof(routine));
			if (go == null || destroyed || !go.inScene || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + (go != null ? go.name : GetType().Name) + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Messages.Find(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			var c = StartCoroutine(routine);
			if (c != null) c.methodName = methodName;
			return c;
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
		public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, c => c.routine == routine);
		public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.methodName == methodName);
		public void StopAllCoroutines() => Coroutines.Stop(this, c => true);

		public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Invokes.Add(this, methodName, time, repeatRate);
		public void CancelInvoke() => Invokes.Cancel(this, null);
		public void CancelInvoke(string methodName) => Invokes.Cancel(this, methodName);
		public bool IsInvoking(string methodName) => Invokes.IsInvoking(this, methodName);

		public static void print(object message) => Debug.Log(message);
	}
}
