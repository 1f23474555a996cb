// Stand-in for the Unity engine: Object.Instantiate. Deep-copies a GameObject hierarchy with its components and their
// serialized field values; references into the copied hierarchy point at the copies. Awake/OnEnable run after the copy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			var map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
			var root = original as GameObject ?? (original as Component)?.gameObject;
			if (root == null)
			{
				var copy = (Object)Serialization.New(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			PlayerLoop.suspend++;
			try
			{
				var clone = CloneTree(root, map);
				clone.name = root.name + "(Clone)";
				foreach (var pair in map)
					if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map);
				if (parent == null || worldPositionStays)
				{
					clone.transform.position = root.transform.position;
					clone.transform.rotation = root.transform.rotation;
				}
				if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
				if (position != null) { clone.transform.position = position.Value; clone.transform.rotation = rotation.Value; }
				return map[original];
			}
			finally { PlayerLoop.Resume(); }
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, cloned = true };
			go.SetActive(src.activeSelf);
			map[src] = go;
			foreach (var c in src.components)
			{
				if (c.destroyed) continue;
				if (c is Transform t)
				{
					if (t is RectTransform rt) ((RectTransform)go.AddComponent(typeof(RectTransform))).CopyFrom(rt);
					go.transform.localPosition = t.localPosition;
					go.transform.localRotation = t.localRotation;
					go.transform.localScale = t.localScale;
					map[t] = go.transform;
					continue;
				}
				var copy = (Component)Serialization.New(c.GetType());
				if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
				go.Attach(copy);
				Lifecycle.ComponentAdded(copy);
				map[c] = copy;
			}
			foreach (var child in src.transform.children)
			{
				var cc = CloneTree(child.go, map);
				cc.transform.m_parent = go.transform;
				go.transform.children.Add(cc.transform);
			}
			return go;
		}

		internal static void CopyFields(object src, object dst, Dictionary<object, Object> map, int depth = 0)
		{
			foreach (var f in Serialization.Fields(src.GetType(), true))
			{
				var v = Copy(f.GetValue(src), map, depth, out bool skip);
				if (!skip) f.SetValue(dst, v);
			}
		}

		static object Copy(object v, Dictionary<object, Object> map, int depth, out bool skip)
		{
			skip = false;
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var c) ? c : o;
				case string _: return v;
				case Delegate _: skip = true; return null;
				case Array a:
				{
					var et = a.GetType().GetElementType();
					if (typeof(Delegate).IsAssignableFrom(et)) { skip = true; return null; }
					var copy = Array.CreateInstance(et, a.Length);
					for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth, out _), i);
					return copy;
				}
			}
			var t = v.GetType();
			if (t.IsValueType) return v;
			if (Serialization.IsList(t))
			{
				if (typeof(Delegate).IsAssignableFrom(t.GetGenericArguments()[0])) { skip = true; return null; }
				var copy = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) copy.Add(Copy(e, map, depth, out _));
				return copy;
			}
			if (depth < 10 && Serialization.IsPlainSerializable(t))
			{
				var copy = Serialization.New(t);
				CopyFields(v, copy, map, depth + 1);
				return copy;
			}
			skip = true;
			return null;
		}
	}
}
