namespace Calleza.Enums
{
	public enum DailyRewardClaimResult
	{
	}
}
