/*
 * Tracks one item an evolution needs: the required amount, the player's current count read live
 * from PlayerGameDataService on every access, and a snapshot of an earlier count. The template id
 * packs rarity into its last decimal digit and the item id into the rest. A subscription to item
 * pre-update events refreshes the snapshot, so it holds the count from before the latest increase.
 */
using EatMe.GameData;
using Calleza.Enums;
using BranoVex.Util;
using UnityEngine;

namespace EatMe.FishCollection
{
	public class ItemRequiredStatus
	{
		public const int START_RESOURCE_ITEM_ID = 1000;
		public readonly short TemplateId;
		public readonly short ItemId;      
		public readonly int ItemRequiredAmount; 
		public readonly Rarity ItemRarity;      
		public ItemRequiredStatus(short templateId, int itemRequiredAmount)
		{
			TemplateId = templateId;
			ItemRequiredAmount = itemRequiredAmount;
			// For example template 10023 gives rarity 3 and item id 1002, which IsResource treats
			// as a resource since it exceeds 1000.
			ItemRarity = (Rarity)(TemplateId % 10);
			ItemId = (short)Mathf.FloorToInt(TemplateId / 10f);
			
			ResetPrevItemCollectedCount();
			Singleton<PlayerGameDataService>.Instance.OnPlayerItemPreUpdate += OnPlayerItemPreUpdate;
		}

		public bool IsResource => ItemId > START_RESOURCE_ITEM_ID;

		public int ItemCollectedCount => Singleton<PlayerGameDataService>.Instance.GetItemCount(TemplateId);
		public bool IsCollected => Singleton<PlayerGameDataService>.Instance.EnoughItem(TemplateId, ItemRequiredAmount);
		public int PrevItemCollectedCount { get; private set;}

		public bool IsCollectedBefore => PrevItemCollectedCount >= ItemRequiredAmount;
		
		public void ResetPrevItemCollectedCount()
		{
			PrevItemCollectedCount = ItemCollectedCount;
		}

		private void OnPlayerItemPreUpdate(short itemId, short newAmount)
		{
			// Only increases for this template store the old count; decreases leave the snapshot
			// as it was.
			if (itemId == TemplateId && newAmount > ItemCollectedCount)
				PrevItemCollectedCount = ItemCollectedCount;
		}
	}
}
