namespace Calleza.Enums
{
	public enum DailyTaskClaimResult
	{
		SUCCESS,
		NOT_COMPLETED,
		ALREADY_CLAIMED,
		NO_FREE_SLOT
	}
}
