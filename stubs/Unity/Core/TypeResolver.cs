// Stand-in for the Unity engine: finds a script type by full or short name in the loaded assemblies (prefab files name them).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class TypeResolver
	{
		static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();

		internal static Type Find(string name)
		{
			lock (cache)
			{
				if (cache.TryGetValue(name, out var found)) return found;
				var assemblies = AppDomain.CurrentDomain.GetAssemblies();
				foreach (var a in assemblies)
					if ((found = a.GetType(name)) != null) break;
				if (found == null)
					foreach (var a in assemblies)
					{
						Type[] types;
						try { types = a.GetTypes(); }
						catch (System.Reflection.ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
						found = Array.Find(types, t => t.Name == name && typeof(Object).IsAssignableFrom(t)) ?? found;
						if (found != null) break;
					}
				if (found != null) cache[name] = found;
				return found;
			}
		}
	}
}
