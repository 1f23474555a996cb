namespace Calleza.Enums
{
	public enum FishUnlockResult
	{
		SUCCESS,
		NOT_ENOUGH_ITEMS,
		NOT_ENOUGH_CURRENCY,
		WRONG_STATE
	}
}
