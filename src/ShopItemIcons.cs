/*
 * Resolves shop sprites from per-category arrays, chosen by product type and id. Premium currency
 * and chips index their arrays directly, and skin ids are offset by 3. Item ids are split into
 * ranges: a fixed ticket id, small ids into the item array, and ids from 1000 up into the resource
 * array. Out-of-range ids log a warning and return null, except items, which fall back to the
 * first item icon.
 */
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Util;
using System;
using UnityEngine;
using EatMe.Scripts.Util;
using Debug = BranoVex.Util.Debug;

public class ShopItemIcons : MonoBehaviour
{
    public Sprite[] SeaShellIcons;
    public Sprite[] CoinIcons;
    public Sprite[] SkinIcons;
    public Sprite[] ItemIcons;
    public Sprite[] ResourceIcons;
    public Sprite TicketeIcon;

    public Sprite GetShopIconSprite(ProductType itemType, int itemId)
    {
        switch (itemType)
        {
            case ProductType.PREMIUM_CURRENCY:
                return GetSeaShellIcon(itemId);
            case ProductType.CHIPS:
                return GetChipsIcon(itemId);
            case ProductType.SKIN:
                return GetSkinIcon(itemId);
            case ProductType.ITEM:
                return GetShopIcon(itemId);
        }
        return null;
    }

    private Sprite GetSeaShellIcon(int itemId)
    {
        if (itemId >= 0 && itemId < SeaShellIcons.Length)
        {
            return SeaShellIcons[itemId];
        }
        Debug.LogWarningFormat("==== GetSeaShellIcon Failed ! ItemId:{0} Length:{1}", itemId, SeaShellIcons.Length);
        return null;
    }

    private Sprite GetChipsIcon(int itemId)
    {
        if(itemId >= 0 && itemId < CoinIcons.Length)
        {
            return CoinIcons[itemId];
        }
        Debug.LogWarningFormat("==== GetChipsIcon Failed ! ItemId:{0} Length:{1}", itemId, CoinIcons.Length);
        return null;
    }

    private Sprite GetSkinIcon(int itemId)
    {
        // Skin ids start at 3, so id 3 maps to SkinIcons[0] and id 5 maps to SkinIcons[2]. Ids
        // below 3 give a negative index and fail the check.
        int index = itemId - 3;
        if (index >= 0 && index < SkinIcons.Length)
        {
            return SkinIcons[index];
        }

        Debug.LogWarningFormat("==== GetSkinIcon Failed ! ItemId:{0} Idx:{1} Length:{2}", itemId, index, SkinIcons.Length);
        return null;
    }

    private Sprite GetShopIcon(int itemId)
    {
        try
        {
            // Id 3000 is tested before the ranges, so it yields the ticket icon even if it would
            // fit the resource range.
            if (itemId == Mathf.FloorToInt(3000f))
            {
                return TicketeIcon;
            }
            else if (itemId > 0 && itemId < ItemIcons.Length)
            {
                return ItemIcons[itemId];
            }
            else if(itemId >= 1000 && itemId - 1000 < ResourceIcons.Length)
            {
                return ResourceIcons[itemId - 1000];
            }
        }
        catch (Exception ex)
        {
            Debug.LogErrorFormat("=== Invalid item {0} icon - error {1}", itemId, ex.Message);
        }
        // Any id that matched no range, or whose lookup threw, ends here with the first item icon.
        Debug.LogWarningFormat("==== Givan item id out of index : {0}, return default item icon instead. ====", itemId);
        return ItemIcons[0];
    }
}
