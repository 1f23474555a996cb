// Stand-in for the Unity engine: finds message methods (Awake, Update, ...) by name on the most-derived declaration, any visibility.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			lock (cache)
			{
				if (cache.TryGetValue((type, name), out var found)) return found;
				for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				{
					foreach (var m in t.GetMethods(Declared))
						if (m.Name == name && !m.IsGenericMethodDefinition && (found == null || m.GetParameters().Length < found.GetParameters().Length))
							found = m;
					if (found != null) break;
				}
				return cache[(type, name)] = found;
			}
		}
	}
}
