namespace Calleza.Enums
{
	public enum OfflineRewardType
	{
		WELCOME_BONUS,
		WELCOME_BONUS_PAID,
		TOURNAMENT,
		SPECIAL_TOURNAMENT
	}
}
