// Stand-in for the Unity engine: UnityEngine.Component (attached to a GameObject; lookups go through it).
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		// Lifecycle state kept by the engine stand-in (messages go to MonoBehaviours only).
		internal bool awoken, enabledSent, startPending, started;

		public GameObject gameObject => go;
		public Transform transform => go?.transform;

		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
	}
}
