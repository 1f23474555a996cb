namespace Calleza.Enums
{
	public enum AppStorePurchaseResult
	{
		SUCCESS,
		USER_CANCELLED,
		ITEM_ALREADY_OWNED,
		CAN_NOT_CONNECT,
		OTHER
	}
}
