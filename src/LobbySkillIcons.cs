/*
 * Looks up lobby sprites from two inspector lists, one keyed by skill type and one by skill stat
 * type. Each lookup returns the sprite of the first entry whose key matches.
 */
using Calleza.Enums;
using System.Collections.Generic;
using UnityEngine;
using EatMe.Scripts.Util;
using System.Linq;

public class LobbySkillIcons : MonoBehaviour
{
    public List<SkillIconMatch> icons;
    public List<SkillStatIconMatch> statIcons;

    public Sprite GetSkillIconSprite(SkillType skillType)
    {
        var resource = icons.FirstOrDefault(icon => icon.skillType == skillType);
        return resource.sprite;
    }

    public Sprite GetSkillStatSprite(SkillStatType statType)
    {
        var resource = statIcons.FirstOrDefault(icon => icon.statType == statType);
        return resource.sprite;
    }
}
