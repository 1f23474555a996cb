// Stand-in for the Unity engine: UnityEngine.Events (UnityAction delegates and UnityEvent listener lists; a listener
// added or removed while the event runs counts from the next Invoke, as in Unity).
namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		UnityAction calls;
		public void AddListener(UnityAction call) { calls += call; }
		public void RemoveListener(UnityAction call) { calls -= call; }
		public void Invoke() { calls?.Invoke(); }
	}

	public class UnityEvent<T0>
	{
		UnityAction<T0> calls;
		public void AddListener(UnityAction<T0> call) { calls += call; }
		public void Invoke(T0 arg0) { calls?.Invoke(arg0); }
	}
}
