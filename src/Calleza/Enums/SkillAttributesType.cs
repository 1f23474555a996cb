namespace Calleza.Enums
{
	public enum SkillAttributesType
	{
		COOLDOWN,
		FOODCOST
	}
}
