/*
 * Maps rarity to a background sprite from an inspector-filled list. It returns the first matching
 * entry's sprite, or null when none matches, and a miss logs nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calleza.Enums;
using UnityEngine;

[Serializable]
public class ItemBackgroundResource
{
    public Rarity Rarity;
    public Sprite Background;
}

public class ItemBackgroundResources : MonoBehaviour
{
    public List<ItemBackgroundResource> fishCardResources;

    public Sprite GetItemBackgroundSprite(Rarity rarity)
    {
        var bg = fishCardResources.FirstOrDefault(r => r.Rarity == rarity);

        if (bg != null)
            return bg.Background;

        return null;
    }
}
