// Stand-in for the Unity engine: builds a prefab template (outside the scene, no messages) from its plain JSON file.
// Format: see the comment at the top of PlayerLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class Prefab
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static GameObject Build(string json, string defaultName)
		{
			using var doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
			var fields = new List<(Component, JsonElement)>();
			PlayerLoop.templates++;
			try
			{
				var root = Node(doc.RootElement, null, defaultName, fields);
				var keepNull = new Dictionary<Component, HashSet<string>>();
				foreach (var (c, values) in fields)
					if (values.ValueKind == JsonValueKind.Object)
						foreach (var p in values.EnumerateObject())
						{
							Set(c, p.Name, p.Value, root);
							if (p.Value.ValueKind == JsonValueKind.Null) (keepNull.TryGetValue(c, out var names) ? names : keepNull[c] = new HashSet<string>()).Add(p.Name);
						}
				foreach (var t in root.GetComponentsInChildren<Transform>(true))
					foreach (var c in t.gameObject.components.ToArray()) SceneData.Fill(c, keepNull.GetValueOrDefault(c));
				return root;
			}
			finally { PlayerLoop.templates--; }
		}

		static GameObject Node(JsonElement e, Transform parent, string defaultName, List<(Component, JsonElement)> fields)
		{
			var go = new GameObject(Str(e, "name") ?? defaultName);
			if (e.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
			if (e.TryGetProperty("layer", out var layer)) go.layer = layer.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(layer.GetString()) : layer.GetInt32();
			if (e.TryGetProperty("active", out var active)) go.SetActive(active.GetBoolean());
			if (parent is RectTransform) go.AddComponent<RectTransform>();
			if (parent != null) go.transform.SetParent(parent, false);
			if (e.TryGetProperty("components", out var comps))
				foreach (var ce in comps.EnumerateArray())
				{
					var typeName = Str(ce, "type");
					var type = TypeResolver.Find(typeName);
					if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("Prefab " + defaultName + ": unknown component type " + typeName); continue; }
					var c = go.GetComponent(type);
					if (c == null || c.GetType() != type || fields.Exists(x => x.Item1 == (object)c)) c = go.AddComponent(type);
					fields.Add((c, ce.TryGetProperty("fields", out var values) ? values : default));
				}
			if (e.TryGetProperty("children", out var children))
				foreach (var ch in children.EnumerateArray()) Node(ch, go.transform, "GameObject", fields);
			return go;
		}

		static string Str(JsonElement e, string name) => e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

		static void Set(object target, string name, JsonElement value, GameObject root)
		{
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(name, Members | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(target, Convert(value, f.FieldType, root)); return; }
				var p = t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType, root)); return; }
			}
			Debug.LogWarning("Prefab " + root.name + ": " + target.GetType().Name + " has no field " + name);
		}

		static object Convert(JsonElement v, Type t, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("ref", out var r)) return Ref(r.GetString(), t, root);
			if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("asset", out var a)) return Resources.Load(a.GetString(), t);
			var nullable = Nullable.GetUnderlyingType(t);
			if (nullable != null) t = nullable;
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.GetBoolean();
			if (t.IsPrimitive || t == typeof(decimal))
				return System.Convert.ChangeType(v.ValueKind == JsonValueKind.String ? v.GetString() : (object)v.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
			if (t.IsArray)
			{
				var et = t.GetElementType();
				var arr = Array.CreateInstance(et, v.GetArrayLength());
				int i = 0;
				foreach (var e in v.EnumerateArray()) arr.SetValue(Convert(e, et, root), i++);
				return arr;
			}
			if (Serialization.IsList(t))
			{
				var et = t.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(t);
				foreach (var e in v.EnumerateArray()) list.Add(Convert(e, et, root));
				return list;
			}
			var o = t.IsValueType ? Activator.CreateInstance(t) : Serialization.New(t);
			if (v.ValueKind == JsonValueKind.Array)
			{
				var fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
				int i = 0;
				foreach (var e in v.EnumerateArray())
					if (i < fs.Length) { fs[i].SetValue(o, Convert(e, fs[i].FieldType, root)); i++; }
			}
			else foreach (var p in v.EnumerateObject()) Set(o, p.Name, p.Value, root);
			return o;
		}

		static object Ref(string path, Type t, GameObject root)
		{
			var tr = root.transform;
			if (!string.IsNullOrEmpty(path))
				foreach (var part in path.Split('/'))
				{
					Transform next = null;
					foreach (var child in tr.children) if (child.go.name == part) { next = child; break; }
					if (next == null) { Debug.LogError("Prefab " + root.name + ": no object at " + path); return null; }
					tr = next;
				}
			if (t == typeof(GameObject) || t == typeof(Object)) return tr.go;
			return tr.go.GetComponent(t);
		}
	}
}
