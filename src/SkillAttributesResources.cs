/*
 * Inspector-filled lists that map skill attribute types and skill stat types to icon sprites. Each
 * GetIcon overload returns the sprite of the first matching entry, or null if no entry matches. If
 * a type is listed twice, the later entry is never returned.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Calleza.Enums;

[Serializable]
public class SkillAttributesResource
{
	public SkillAttributesType AttributesType;
    public Sprite iconSprite;
}

[Serializable]
public class SkillStateResource
{
	public SkillStatType StateType;
	public Sprite iconSprite;
}

public class SkillAttributesResources : MonoBehaviour
{
    public List<SkillAttributesResource> skillAttributeResources;
    public List<SkillStateResource> skillStatResources;

	public Sprite GetIcon(SkillAttributesType type)
	{
		SkillAttributesResource resource = skillAttributeResources.FirstOrDefault(r => r.AttributesType == type);
		return resource == null? null : resource.iconSprite;
	}

	public Sprite GetIcon(SkillStatType type)
	{
		SkillStateResource resource = skillStatResources.FirstOrDefault(r => r.StateType == type);
		return resource == null ? null : resource.iconSprite;
	}
}
