using UnityEngine;
using System.Collections.Generic;
using Calleza.Enums;
using BranoVex.Util;
using System;
using EatMe.Tutorial;
using System.Linq;

public class LobbyShopItemGrid : MonoBehaviour, IGetLobbyTutorialAction {

	public List<LobbyShopItemView> items;

	public LobbyShopItemView itemPrefab;

	protected LobbyShopItemView AddItem(LobbyShopItemView prefab, Action<string> onPurchased) {
		if (items == null) {
			items = new List<LobbyShopItemView> ();
		}

		LobbyShopItemView item = GameObjectUtil.InstantiatePrefabInChildren<LobbyShopItemView> (gameObject, prefab);
		items.Add (item);
		// Subscribed once, at creation. Later UpdateItems calls pass onPurchased again, but
		// existing views keep their first handler.
		item.OnRequestPurchaseItem += onPurchased;
		return item;
	}

	/// <summary>
	/// Views are reused by index. Missing ones are created, and extra ones are hidden rather than
	/// destroyed, so view i always shows arr[i].
	/// </summary>
	public void UpdateItems(ShopItem[] arr, Action<string> onPurchased) {
		for (int i = 0; i < arr.Length; i++) {
			if (i >= items.Count) {
				AddItem (itemPrefab, onPurchased);
			}
			items [i].gameObject.SetActive (true);
			items[i].SetItem (arr[i]);
		}	

		if (items.Count > arr.Length) {
			for (int i = arr.Length; i < items.Count; i++) {
				items [i].gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Used for the Tutorial. Will get the LobbyTutorialAction while also taking into account if the items have been bought already or not.
	/// </summary>
	/// <returns>The lobby tutorial action.</returns>
	/// <param name="state">State.</param>
	public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state) {
		// Takes the first view whose item is already bought.
		LobbyShopItemView shopItem = items.FirstOrDefault (item => item.IsItemAlreadyBought);
		return shopItem.GetLobbyTutorialAction (state);
	}
}
