using System;
using Calleza.Enums;
using UnityEngine;

[Serializable]
public struct SkillIconMatch
{
    public SkillType skillType;
    public Sprite sprite;
}
