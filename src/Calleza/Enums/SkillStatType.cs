namespace Calleza.Enums
{
	public enum SkillStatType
	{
		NONE,
		DMG,
		SIZE,
		SPEED,
		DISTANCE,
		EFFECT_TIME,
		EFFECT_RANGE,
		CHARGING_TIME
	}
}
