// Stand-in for the Unity engine: UnityEngine.Events (UnityAction delegates and UnityEvent listener lists; a listener
// added or removed while the event runs counts from the next Invoke, as in Unity). A UnityEvent's persistent calls are
// the ones the Inspector sets: in a prefab, "onClick": {"persistentCalls": [{"target": {"ref": "path"}, "method": "OnClose"}]}
// calls the method of that name on a component of the object at that path; they run before the listeners added in code.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string method;

		internal void Invoke()
		{
			var go = target as GameObject;
			foreach (var c in go != null ? go.GetComponents<Component>() : new[] { target })
			{
				var m = c?.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (m != null) { m.Invoke(c, null); return; }
			}
			Debug.LogError("UnityEvent: no method " + method + " on " + target);
		}
	}

	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		UnityAction calls;
		List<PersistentCall> persistentCalls = new List<PersistentCall>();
		public void AddListener(UnityAction call) { calls += call; }
		public void RemoveListener(UnityAction call) { calls -= call; }
		public void Invoke() { persistentCalls.ForEach(c => c.Invoke()); calls?.Invoke(); }
	}

	public class UnityEvent<T0>
	{
		UnityAction<T0> calls;
		public void AddListener(UnityAction<T0> call) { calls += call; }
		public void Invoke(T0 arg0) { calls?.Invoke(arg0); }
	}
}
