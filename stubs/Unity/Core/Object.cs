// Stand-in for the Unity engine: UnityEngine.Object (identity, Unity's "fake null" after Destroy, Instantiate, Find).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal readonly int id = ++nextId;
		internal bool destroyed;
		string m_name;

		public string name
		{
			get => this is Component c && c.gameObject is GameObject go ? go.name : m_name;
			set { if (this is Component c && c.gameObject is GameObject go) go.name = value; else m_name = value; }
		}

		public int GetInstanceID() => id;
		public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

		internal static bool IsNull(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => id;

		// Destroy waits for the end of the frame, as Unity does; DestroyImmediate acts now.
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) PlayerLoop.destroys.Add(obj);
		}
		public static void DestroyImmediate(Object obj) => Lifecycle.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target) { }

		public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null, null);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Instantiate(original, null, true, position, rotation);

		// Active scene objects only, classes or interfaces, in creation order.
		public static T FindObjectOfType<T>()
		{
			foreach (var go in PlayerLoop.Active())
			{
				if (go is T g) return g;
				var c = go.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}
		public static T[] FindObjectsOfType<T>()
		{
			var list = new List<T>();
			foreach (var go in PlayerLoop.Active()) list.AddRange(go.GetComponents<T>());
			return list.ToArray();
		}
	}
}
