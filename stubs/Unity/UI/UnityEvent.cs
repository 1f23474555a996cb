// Stand-in for the Unity engine: UnityEngine.Events (UnityAction delegates and UnityEvent listener lists; a listener
// added or removed while the event runs counts from the next Invoke, as in Unity). The listeners the Inspector sets are
// persistent calls, kept with the prefab: "onClick": {"persistent": [{"target": {"ref": "path"}, "method": "Type.Method"}]}.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		UnityAction calls;
		public List<PersistentCall> persistent = new List<PersistentCall>();
		public void AddListener(UnityAction call) { calls += call; }
		public void RemoveListener(UnityAction call) { calls -= call; }
		public void Invoke()
		{
			foreach (var call in persistent.ToArray()) call.Invoke();
			calls?.Invoke();
		}
	}

	public class UnityEvent<T0>
	{
		UnityAction<T0> calls;
		public void AddListener(UnityAction<T0> call) { calls += call; }
		public void Invoke(T0 arg0) { calls?.Invoke(arg0); }
	}

	// One Inspector listener: a method with no parameters of a component (Type.Method) on the target object.
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string method;

		internal void Invoke()
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			int dot = method.LastIndexOf('.');
			var component = go?.GetComponent(TypeResolver.Find(method.Substring(0, dot)));
			if (component == null) { Debug.LogError("No " + method + " on " + target); return; }
			component.GetType().GetMethod(method.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
				.Invoke(component, null);
		}
	}
}
