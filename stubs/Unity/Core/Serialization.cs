// Stand-in for the Unity engine: which fields Unity serializes (shared by Instantiate, scene filling and prefab loading).
using System;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable SYSLIB0050 // the serialization flags are what Unity reads

namespace UnityEngine
{
	internal static class Serialization
	{
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<(Type, bool), FieldInfo[]> cache = new Dictionary<(Type, bool), FieldInfo[]>();

		// Engine and plug-in stand-ins keep their state in private fields, which Unity would serialize.
		internal static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "Plugins";

		static bool IsBase(Type t) => t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component)
			|| t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform);

		// Public or [SerializeField] fields (every field of an engine type when allEngineFields), not readonly, not [NonSerialized].
		internal static FieldInfo[] Fields(Type type, bool allEngineFields)
		{
			lock (cache)
			{
				if (cache.TryGetValue((type, allEngineFields), out var found)) return found;
				var list = new List<FieldInfo>();
				for (var t = type; !IsBase(t); t = t.BaseType)
					foreach (var f in t.GetFields(Declared))
					{
						if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
						if (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || allEngineFields && IsEngineType(t)) list.Add(f);
					}
				return cache[(type, allEngineFields)] = list.ToArray();
			}
		}

		internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		internal static bool IsPlainSerializable(Type t) =>
			t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray
			&& !typeof(Delegate).IsAssignableFrom(t) && (t.Attributes & TypeAttributes.Serializable) != 0
			&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;

		internal static object New(Type t) => Activator.CreateInstance(t, true);
	}
}
