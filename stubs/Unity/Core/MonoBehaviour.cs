// Stand-in for the Unity engine: UnityEngine.MonoBehaviour (coroutines and Invoke; messages are sent by the player loop).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (go == null || destroyed || !go.inScene || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + (go != null ? go.name : GetType().Name) + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Messages.Find(GetType(), methodName);
			var c = StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
			if (c != null) c.methodName = methodName;
			return c;
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.done = true; }
		public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, c => c.routine == routine);
		public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.methodName == methodName);
		public void StopAllCoroutines() => Coroutines.Stop(this, c => true);

		public void InvokeRepeating(string methodName, float time, float repeatRate) => Invokes.Add(this, methodName, time, repeatRate);
		public void CancelInvoke() => Invokes.Cancel(this);
		public void CancelInvoke(string methodName) => Invokes.Cancel(this, methodName);
	}
}
