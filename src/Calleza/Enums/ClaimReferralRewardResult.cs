namespace Calleza.Enums
{
	public enum ClaimReferralRewardResult
	{
	}
}
