/*
 * Displays one requestable item (rarity background, icon and name) and reports a click on its
 * request button as OnRequestItem. SetItemData must run before the button is pressed, because
 * RequestGift reads the stored status. The icon and name use ItemId, while the raised event
 * carries TemplateId.
 */
using UnityEngine;
using UnityEngine.UI;
using EatMe.FishBowl;
using BranoVex.Util;
using Calleza.Enums;
using System;
using EatMe.FishCollection;

public class ItemView : MonoBehaviour
{
    public Image ItemBG;
    public Image ItemIcon;
    public Text ItemName;
    public Button RequestButton;
    private ItemRequiredStatus itemStatus;
    // Use this for initialization
	void Awake () {
	   RequestButton.onClick.AddListener(RequestGift);
	}

    public event Action<short> OnRequestItem;

    public void SetItemData(ItemRequiredStatus item)
    {
        itemStatus = item;
        ItemBG.sprite = GetPartsBGSprite(item.ItemRarity);
        ItemIcon.sprite = GetItemIconSprite(item.ItemId);
        ItemName.text = ItemNameHelper.ToItemNameStr(item.ItemId);
    }
    private Sprite GetPartsBGSprite(Rarity type)
    {
        return ResourcesService.Instance.GetItemBGSprite(type);
    }
    private Sprite GetItemIconSprite(int itemId)
    {
        return ResourcesService.Instance.GetShopItemIcon(ProductType.ITEM, itemId);
    }
    private void RequestGift()
    {
        if (OnRequestItem != null)
        {
            OnRequestItem(itemStatus.TemplateId);
        }
    }
}
