namespace EatMe.Skills
{
	// Client-side skills (SkillUtil maps the server's Calleza.Enums.SkillType onto these).
	public enum SkillType
	{
		NONE,
		none = NONE,
		POO,
		CONFUSION,
		POO_ELECTRIC_BOMB,
		POO_EXPLOSION_BOMB,
		INVISIBLE,
		SHELL,
		PULL_HOOK,
		FOOD_SPAWNER,
		LIVING_SHADOW,
		SPEED_UP,
		BLOW_UP,
		DANCE_PARTY,
		SOLAR_FLARE,
		SUICIDE_ATTACK,
		TELEPORTATION,
		SHRINK,
		AREA_DAMAGE,
		SMOKE
	}
}
