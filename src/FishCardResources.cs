/*
 * Looks up card styling, a background sprite and a text color, by rarity from an inspector-filled
 * list. It returns the first matching entry, or null when no entry has that rarity.
 */
using EatMe.Scripts.Util;
using Calleza.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class FishCardResource
{
    public Rarity Rarity;
    public Sprite Background;
    public Color TextColor;
}

public class FishCardResources : MonoBehaviour
{
    public List<FishCardResource> fishCardResources;

    public FishCardResource GetFishCardResource(Rarity rarity)
    {
        return fishCardResources.FirstOrDefault(res => res.Rarity == rarity);
    }
}
