namespace Calleza.Enums
{
	public enum DailyTaskType
	{
		PLAY_BATTLES,
		EAT_FOOD,
		EAT_FISH,
		BUY_SKIN
	}
}
