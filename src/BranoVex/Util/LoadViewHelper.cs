using UnityEngine;
using Object = UnityEngine.Object;

namespace BranoVex.Util
{
	public static class LoadViewHelper
	{
		public const string DEFAULT_PARENT_TAG = "DefaultInterface";
		private const string VIEWS_PATH = "Views/";

		public static V LoadPrefab<V>(string parentTag)
		{
			string name = typeof(V).Name;
			if (typeof(V).IsInterface && name.StartsWith("I"))
			{
				name = name.Substring(1);
			}
			GameObject prefab = Resources.Load<GameObject>(VIEWS_PATH + name);
			GameObject view = Object.Instantiate(prefab, GameObject.FindGameObjectWithTag(parentTag).transform, false);
			return view.GetComponentInChildren<V>(true);
		}

		public static GameObject GetDefaultParentViewGameObject()
		{
			return GameObject.FindGameObjectWithTag(DEFAULT_PARENT_TAG);
		}
	}
}
