namespace Calleza.Enums
{
	public enum DailyTaskClaimResult
	{
		SUCCESS
	}
}
