// Stand-in for the Unity engine: the values a scene or prefab would give a component's serialized fields.
// Each public/[SerializeField] field left null gets: a Component or GameObject -> a blank child named after the field
// (a field named *prefab* gets a template outside the scene instead); another asset type -> a blank asset; string -> "";
// arrays and lists -> empty; [Serializable] classes -> a new instance filled the same way. Interfaces, [HideInInspector]
// object fields and fields a prefab gives as null stay null. Placeholder components are filled too, MaxDepth levels down
// (not a type an owner already holds).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class SceneData
	{
		const int MaxDepth = 6;

		// keepNull: fields the prefab gives as null on purpose (the code sets them at run time).
		internal static void Fill(Component component, ICollection<string> keepNull = null)
		{
			PlayerLoop.suspend++;
			try { FillObject(component, component.gameObject, 1, keepNull); }
			finally { PlayerLoop.Resume(); }
		}

		static void FillObject(object target, GameObject owner, int depth, ICollection<string> keepNull = null)
		{
			foreach (var f in Serialization.Fields(target.GetType(), false))
			{
				if (keepNull != null && keepNull.Contains(f.Name)) continue;
				var v = f.GetValue(target);
				if (v == null)
				{
					v = Make(f, owner, depth);
					if (v != null) f.SetValue(target, v);
				}
				else if (depth < 8 && !(v is Object) && v is IEnumerable items && !(v is string))
				{
					foreach (var e in items)
						if (e != null && Serialization.IsPlainSerializable(e.GetType())) FillObject(e, owner, depth + 1);
				}
				else if (depth < 8 && Serialization.IsPlainSerializable(v.GetType())) FillObject(v, owner, depth + 1);
			}
		}

		static object Make(FieldInfo f, GameObject owner, int depth)
		{
			var t = f.FieldType;
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (Serialization.IsList(t)) return Activator.CreateInstance(t);
			if (Serialization.IsPlainSerializable(t))
			{
				var o = Serialization.New(t);
				if (depth < 8) FillObject(o, owner, depth + 1);
				return o;
			}
			if (!typeof(Object).IsAssignableFrom(t) || t.IsAbstract || f.IsDefined(typeof(HideInInspector), true)) return null;
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				if (owner == null) return null;
				var go = Placeholder(f.Name, owner);
				if (t == typeof(GameObject)) return go;
				var c = go.AddComponent(t);
				if (depth < MaxDepth && !OnPath(t, owner))
					foreach (var each in go.components.ToArray()) FillObject(each, go, depth + 1);
				return c;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(t)) { var so = ScriptableObject.CreateInstance(t); so.name = f.Name; return so; }
			if (t.GetConstructor(Type.EmptyTypes) == null) return null;
			var asset = (Object)Activator.CreateInstance(t);
			asset.name = f.Name;
			return asset;
		}

		// A placeholder of a type its owners already hold is left unfilled, so a type that holds itself does not recurse.
		static bool OnPath(Type t, GameObject owner)
		{
			for (var tr = owner.transform; tr != null; tr = tr.parent)
				if (tr.gameObject.GetComponent(t) != null) return true;
			return false;
		}

		static GameObject Placeholder(string name, GameObject owner)
		{
			bool template = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
			if (template || !owner.inScene) PlayerLoop.templates++;
			try
			{
				var go = new GameObject(name);
				if (owner.transform is RectTransform) go.AddComponent<RectTransform>();
				if (!template) go.transform.SetParent(owner.transform, false);
				return go;
			}
			finally { if (template || !owner.inScene) PlayerLoop.templates--; }
		}
	}
}
