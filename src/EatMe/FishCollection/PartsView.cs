/*
 * Shows one required item as a tile with a rarity background, an item icon, and a
 * collected/required count in green or red. Tapping the tile shows a tooltip. Awake wires up the
 * button, and SetItemData must run before a tap so that the tooltip text is set. Sprites come from
 * ResourcesService, looked up by rarity and by item id.
 */
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using EatMe.UI.Bubble;
using SmartLocalization;
using Calleza.Enums;

namespace EatMe.FishCollection
{
	public class PartsView : MonoBehaviour
	{
		private const string TOOLTIP_FORMAT = "Item_Tooltip_{0}_{1}";

		[SerializeField] public Image PartsBG = null;	
		[SerializeField] public Image PartsIcon = null;
		[SerializeField] public TextMeshProUGUI PartsValue = null;
		[SerializeField] public Button PartsButton = null;

		[SerializeField] public BubbleMsgViewData leftTooltipData;
		[SerializeField] public BubbleMsgViewData rightTooltipData;


		private RectTransform rectTransform;
		private string tooltipText;

		#region MonoBehaviour

		private void Awake()
		{
			rectTransform = transform as RectTransform;
			PartsButton.onClick.AddListener(OnPartsClicked);
		}
		#endregion
		private void OnPartsClicked()
		{
			// Picks tooltip data by column in rows of three. Sibling indexes with index % 3 of 0
			// or 1 use rightTooltipData, and the third column uses leftTooltipData; for example,
			// index 5 gives 5 % 3 = 2, so it uses leftTooltipData.
			LobbyTutorialAction action = new LobbyTutorialAction(transform.GetSiblingIndex() % 3 < 2 ? rightTooltipData : leftTooltipData, tooltipText);
			Singleton<TooltipService>.Instance.ShowTooltip(action);
		}

		public void SetItemData(ItemRequiredStatus item)
		{
			// The key combines the item id and the numeric rarity, so item 12 with rarity 2 gives
			// Item_Tooltip_12_2.
			tooltipText = LanguageManager.Instance.GetTextValue(string.Format(TOOLTIP_FORMAT, item.ItemId, (int)item.ItemRarity));
			PartsBG.sprite = GetPartsBGSprite(item.ItemRarity);
			PartsIcon.sprite = GetItemIconSprite(item.ItemId);
			PartsValue.text = $"{item.ItemCollectedCount} / {item.ItemRequiredAmount}";
			// IsCollected alone picks the colour; the counts are shown as text but are not
			// compared here.
			PartsValue.color = item.IsCollected ? Color.green : Color.red;
		}

		public void AnchorCenter()
		{
			// Saves the local position before the anchors change and restores it afterwards, so
			// moving the anchors to the parent's center does not shift the tile on screen.
			Vector3 pos = transform.localPosition;
			Vector2 centerRect = Vector2.one * 0.5f;
			rectTransform.anchorMax = rectTransform.anchorMin = centerRect; 
			transform.localPosition = pos;
		}

		private Sprite GetPartsBGSprite(Rarity type)
		{
			return Singleton<ResourcesService>.Instance.GetItemBGSprite(type);
		}

		private Sprite GetItemIconSprite(int itemId)
		{
			return Singleton<ResourcesService>.Instance.GetShopItemIcon(Calleza.Enums.ProductType.ITEM, itemId);
		}
	}
}
