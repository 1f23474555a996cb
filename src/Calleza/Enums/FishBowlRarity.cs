namespace Calleza.Enums
{
	public enum FishBowlRarity
	{
		COMMON,
		UNCOMMON,
		RARE,
		EPIC,
		GIANT_TANK,
		MAGICAL_TANK,
		SUPER_MAGICAL_TANK,
		TUTORIAL,
		DAILY,
		DAILY_TASK
	}
}
