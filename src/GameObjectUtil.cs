using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class GameObjectUtil
{
	public static T InstantiatePrefabInChildren<T>(GameObject parent, T prefab) where T : Component
	{
		return Object.Instantiate(prefab, parent.transform, false);
	}

	public static GameObject InstantiatePrefabInChildren(GameObject parent, GameObject prefab)
	{
		return Object.Instantiate(prefab, parent.transform, false);
	}

	public static T CreateComponentPanelInChildren<T>(GameObject parent) where T : Component
	{
		GameObject panel = new GameObject(typeof(T).Name, typeof(RectTransform));
		RectTransform rect = panel.GetComponent<RectTransform>();
		rect.SetParent(parent.transform, false);
		rect.anchorMin = Vector2.zero;
		rect.anchorMax = Vector2.one;
		rect.sizeDelta = Vector2.zero;
		rect.anchoredPosition = Vector2.zero;
		return panel.AddComponent<T>();
	}

	public static IEnumerator ExecuteInBatches<T>(List<T> items, Action<T> action, int batchSize, string label)
	{
		for (int i = 0; i < items.Count; i++)
		{
			action(items[i]);
			if ((i + 1) % batchSize == 0 && i + 1 < items.Count)
			{
				yield return null;
			}
		}
	}
}
