namespace Calleza.Enums
{
	public enum MarketType
	{
		UNKNOWN,
		APPLE_APP_STORE,
		PREMIUM_CURRENCY_STORE,
		DAILY_CHIPS_STORE
	}
}
