// Stand-in for the Unity engine: UnityEngine.Object (identity, Unity's "fake null" after Destroy, Instantiate, Find).
using System;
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

		// Destroy waits for the end of the frame (or t seconds), as Unity does; DestroyImmediate acts now.
		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj)) PlayerLoop.QueueDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) => Lifecycle.DestroyNow(obj);
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Lifecycle.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target) { }

		public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);
		public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null, null);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, true, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Instantiate(original, parent, true, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

		// Active scene objects only, classes or interfaces, in creation order.
		public static T FindObjectOfType<T>() => (T)(object)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type)
		{
			foreach (var go in PlayerLoop.objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) return go;
				foreach (var c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
		public static T[] FindObjectsOfType<T>()
		{
			var list = new List<T>();
			foreach (var go in PlayerLoop.objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (var c in go.components)
					if (!c.destroyed && c is T t) list.Add(t);
			}
			return list.ToArray();
		}
	}
}
