namespace Calleza.Enums
{
	public enum FishBowlOpenResult
	{
		OPERATION_SUCCESSFUL
	}
}
