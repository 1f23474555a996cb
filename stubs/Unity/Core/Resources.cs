// Stand-in for the Unity engine: UnityEngine.Resources. Reads the folder "Resources" next to the program (or the one named
// by the environment variable EATME_RESOURCES): <path>.json is a prefab (see PlayerLoop.cs), <path>.txt a TextAsset.
// An asset type with no file (Sprite, AudioClip, Material, ...) loads as a blank placeholder; a missing prefab is null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		static string Root
		{
			get
			{
				var p = Environment.GetEnvironmentVariable("EATME_RESOURCES");
				return string.IsNullOrEmpty(p) ? Path.Combine(AppContext.BaseDirectory, "Resources") : p;
			}
		}

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		internal static Object Load(string path, Type type)
		{
			path = path.Trim('/');
			var file = Path.Combine(Root, path);
			Object asset = null;
			if (File.Exists(file + ".json") && (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
				asset = Cached(path + ".json", () => Prefab.Build(File.ReadAllText(file + ".json"), Path.GetFileName(path)));
			else if (File.Exists(file + ".txt") && type.IsAssignableFrom(typeof(TextAsset)))
				asset = Cached(path + ".txt", () => new TextAsset(File.ReadAllText(file + ".txt")) { name = Path.GetFileName(path) });
			else if (!type.IsAbstract && type != typeof(Object) && type != typeof(TextAsset) && !typeof(Component).IsAssignableFrom(type)
				&& type.GetConstructor(Type.EmptyTypes) != null)
				asset = Cached(path + ":" + type.FullName, () => { var o = (Object)Activator.CreateInstance(type); o.name = Path.GetFileName(path); return o; });
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return asset;
		}

		static Object Cached(string key, Func<Object> load)
		{
			if (cache.TryGetValue(key, out var o) && !Object.IsNull(o)) return o;
			return cache[key] = load();
		}

		// Every prefab under the folder (and its subfolders), by path.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var dir = Path.Combine(Root, path.Trim('/'));
			if (!Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories)
				.Select(f => Path.GetRelativePath(Root, f)[..^5])
				.OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Load(f, typeof(T)) as T)
				.Where(o => o != null)
				.ToArray();
		}

		public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
		static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest(Load(path, type));

		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(null);

		internal static void Reset() => cache.Clear();
	}
}
