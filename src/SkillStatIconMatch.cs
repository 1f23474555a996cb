using System;
using Calleza.Enums;
using UnityEngine;

[Serializable]
public struct SkillStatIconMatch
{
    public SkillStatType statType;
    public Sprite sprite;
}
