namespace Calleza.Enums
{
	public enum FishBowlUnlockResult
	{
		OPERATION_SUCCESSFUL
	}
}
